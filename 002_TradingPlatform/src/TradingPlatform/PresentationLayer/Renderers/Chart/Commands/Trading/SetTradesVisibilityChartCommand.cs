/*
 * Checkable command that shows or hides trades in the chart's trading-tools renderer. A null
 * preset makes Execute toggle ShowTrades, while true or false forces that state, so one class
 * works both as a toggle and as a fixed setter. Visible, Enabled and IsActive all require the
 * renderer to exist.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;

public class SetTradesVisibilityChartCommand : IChartCommand, IDisposable, ICheckable
{
	private Chart _chart;

	private readonly bool? _visibility;

	public bool IsActive => _chart?.EvnorixChartTradingToolsRenderer?.ShowTrades ?? false;

	public bool Visible => _chart?.EvnorixChartTradingToolsRenderer != null;

	public bool Enabled => _chart?.EvnorixChartTradingToolsRenderer != null;

	public string VisualName => j.ll.겹겎();

	public SetTradesVisibilityChartCommand(Chart chart, bool? visibility = null)
	{
		_chart = chart;
		_visibility = visibility;
	}

	public void Execute()
	{
		// For example, with no preset and ShowTrades true, the result is false; with a preset of
		// true, trades end shown whatever they were before.
		bool visibility = _visibility ?? (!_chart.EvnorixChartTradingToolsRenderer.ShowTrades);
		SetVisibility(visibility);
	}

	private void SetVisibility(bool visibility)
	{
		_chart.EvnorixChartTradingToolsRenderer.ShowTrades = visibility;
	}

	public void Dispose()
	{
		_chart = null;
	}
}
