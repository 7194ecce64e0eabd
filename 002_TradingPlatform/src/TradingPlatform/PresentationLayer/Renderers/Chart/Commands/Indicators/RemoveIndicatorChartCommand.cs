/*
 * Command that removes one indicator renderer from its chart. It needs both the chart and the
 * renderer to be shown or enabled, and Dispose clears both, so a disposed command is hidden.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class RemoveIndicatorChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	private ChartIndicatorRenderer _renderer;

	/// <summary>
	/// Visible and Enabled apply the same test, so this item is never shown in a greyed-out state.
	/// </summary>
	public bool Visible
	{
		get
		{
			if (_chart != null)
			{
				return _renderer != null;
			}
			return false;
		}
	}

	public bool Enabled
	{
		get
		{
			if (_chart != null)
			{
				return _renderer != null;
			}
			return false;
		}
	}

	public string VisualName => j.ll.걼겑();

	public RemoveIndicatorChartCommand(Chart chart, ChartIndicatorRenderer renderer)
	{
		_chart = chart;
		_renderer = renderer;
	}

	public void Execute()
	{
		_chart.RemoveIndicator(_renderer, true, true);
	}

	public void Dispose()
	{
		_chart = null;
		_renderer = null;
	}
}
