/*
 * Command that asks the chart to raise its indicator-lookup request. It is hidden on
 * DomSurfaceChart. Execute does nothing if Dispose has already cleared the chart.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class OpenIndicatorsLookupChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null && !(_chart is DomSurfaceChart);

	public bool Enabled => _chart != null;

	public string VisualName => j.ll.건걃();

	public OpenIndicatorsLookupChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		_chart?.CallIndicatorLookupRequested();
	}

	public void Dispose()
	{
		_chart = null;
	}
}
