/*
 * Command that sets every indicator renderer on the chart to hidden. It is enabled only while at
 * least one renderer is visible, so it is greyed out when there are no renderers or all of them
 * are already hidden.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class HideAllIndicatorsChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null;

	public bool Enabled => _chart?.IndicatorRenderers?.Any((ChartIndicatorRenderer a) => a.Visible) ?? false;

	public string VisualName => j.ll.건겆();

	public HideAllIndicatorsChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		foreach (ChartIndicatorRenderer indicatorRenderer in _chart.IndicatorRenderers)
		{
			indicatorRenderer.Visible = false;
		}
	}

	public void Dispose()
	{
		_chart = null;
	}
}
