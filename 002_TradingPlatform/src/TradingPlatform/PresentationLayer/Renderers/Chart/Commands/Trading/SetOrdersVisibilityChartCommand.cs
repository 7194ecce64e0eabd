/*
 * Checkable command that shows or hides orders in the chart's trading-tools renderer. A null
 * preset makes Execute toggle ShowOrders, while true or false forces that state, so one class
 * works both as a toggle and as a fixed setter. Visible, Enabled and IsActive all require the
 * renderer to exist.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;

public class SetOrdersVisibilityChartCommand : IChartCommand, IDisposable, ICheckable
{
	private Chart _chart;

	private readonly bool? _visibility;

	public bool IsActive => _chart?.EvnorixChartTradingToolsRenderer?.ShowOrders ?? false;

	public bool Visible => _chart?.EvnorixChartTradingToolsRenderer != null;

	public bool Enabled => _chart?.EvnorixChartTradingToolsRenderer != null;

	public string VisualName => j.ll.건걙();

	public SetOrdersVisibilityChartCommand(Chart chart, bool? visibility = null)
	{
		_chart = chart;
		_visibility = visibility;
	}

	public void Execute()
	{
		// For example, with no preset and ShowOrders true, the result is false; with a preset of
		// true, ShowOrders ends true whatever it was before.
		bool visibility = _visibility ?? (!_chart.EvnorixChartTradingToolsRenderer.ShowOrders);
		SetVisibility(visibility);
	}

	private void SetVisibility(bool visibility)
	{
		_chart.EvnorixChartTradingToolsRenderer.ShowOrders = visibility;
	}

	public void Dispose()
	{
		_chart = null;
	}
}
