/*
 * Command that removes all indicators from the chart in a single Chart call. It is hidden on
 * DomSurfaceChart and enabled only while the chart holds at least one indicator renderer.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class RemoveAllIndicatorsChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null && !(_chart is DomSurfaceChart);

	public bool Enabled
	{
		get
		{
			if (_chart != null)
			{
				// IndicatorRenderers is read here without a null check, so it must be non-null
				// whenever the chart is set.
				return _chart.IndicatorRenderers.Any();
			}
			return false;
		}
	}

	public string VisualName => j.ll.건걸();

	public RemoveAllIndicatorsChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		_chart.RemoveAllIndicators(true);
	}

	public void Dispose()
	{
		_chart = null;
	}
}
