/*
 * Checkable command that shows or hides positions in the chart's trading-tools renderer. A null
 * preset makes Execute toggle ShowPositions, while true or false forces that state, so one class
 * works both as a toggle and as a fixed setter. Visible, Enabled and IsActive all require the
 * renderer to exist.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading;

public class SetPositionsVisibilityChartCommand : IChartCommand, IDisposable, ICheckable
{
	private Chart _chart;

	private readonly bool? _visibility;

	public bool IsActive => _chart?.EvnorixChartTradingToolsRenderer?.ShowPositions ?? false;

	public bool Visible => _chart?.EvnorixChartTradingToolsRenderer != null;

	public bool Enabled => _chart?.EvnorixChartTradingToolsRenderer != null;

	public string VisualName => j.ll.건겘();

	public SetPositionsVisibilityChartCommand(Chart chart, bool? visibility = null)
	{
		_chart = chart;
		_visibility = visibility;
	}

	public void Execute()
	{
		// For example, with no preset and ShowPositions false, the result is true; with a preset
		// of false, positions end hidden whatever they were before.
		bool visibility = _visibility ?? (!_chart.EvnorixChartTradingToolsRenderer.ShowPositions);
		SetVisibility(visibility);
	}

	private void SetVisibility(bool visibility)
	{
		_chart.EvnorixChartTradingToolsRenderer.ShowPositions = visibility;
	}

	public void Dispose()
	{
		_chart = null;
	}
}
