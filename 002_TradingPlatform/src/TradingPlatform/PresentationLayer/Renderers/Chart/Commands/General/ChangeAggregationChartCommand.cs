/*
 * Chart menu command that asks its chart to raise an aggregation-change request. It is hidden on
 * DomSurfaceChart and TPOChart, and it is disabled once Dispose has cleared the chart reference.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;

public class ChangeAggregationChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	/// <summary>
	/// A null chart matches neither type, so after Dispose this stays true and only Enabled turns
	/// false.
	/// </summary>
	public bool Visible => !(_chart is DomSurfaceChart) && !(_chart is TPOChart);

	public bool Enabled => _chart != null;

	public string VisualName => j.ll.걼견();

	public ChangeAggregationChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		_chart.CallAggregationChangingRequested();
	}

	public void Dispose()
	{
		_chart = null;
	}
}
