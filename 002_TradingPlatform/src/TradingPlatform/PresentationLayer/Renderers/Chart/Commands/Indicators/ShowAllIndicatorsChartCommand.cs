/*
 * Command that sets every indicator renderer on the chart to visible. It is enabled only while at
 * least one renderer is hidden, so it is greyed out when there are no renderers or all of them are
 * already shown.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class ShowAllIndicatorsChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null;

	public bool Enabled => _chart?.IndicatorRenderers?.Any((ChartIndicatorRenderer a) => !a.Visible) ?? false;

	public string VisualName => j.ll.건겯();

	public ShowAllIndicatorsChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		foreach (ChartIndicatorRenderer indicatorRenderer in _chart.IndicatorRenderers)
		{
			indicatorRenderer.Visible = true;
		}
	}

	public void Dispose()
	{
		_chart = null;
	}
}
