/*
 * Command that adds a second copy of an indicator to the same chart. It creates a new instance
 * from the source indicator's key, assigns the source's settings, and adds it with the source
 * renderer's current visibility. It is shown only when the chart is set and the renderer allows
 * duplication and holds an indicator.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class DuplicateIndicatorChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	private ChartIndicatorRenderer _renderer;

	public bool Visible
	{
		get
		{
			if (_chart != null)
			{
				return _renderer != null && _renderer.AllowDuplicate && _renderer.Indicator != null;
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

	public string VisualName => j.ll.건걏();

	public DuplicateIndicatorChartCommand(Chart chart, ChartIndicatorRenderer renderer)
	{
		_chart = chart;
		_renderer = renderer;
	}

	public void Execute()
	{
		// Any exception from creating or adding the copy is logged and swallowed. In that case the
		// chart simply gets no copy, and Execute does not throw.
		try
		{
			Indicator indicator = _renderer.Indicator;
			Indicator indicator2 = BusinessLayer.Core.Instance.Indicators.CreateIndicator(indicator.Key);
			// Settings are assigned before AddIndicator, so the copy is added already holding the
			// source's configuration.
			indicator2.Settings = indicator.Settings;
			_chart.AddIndicator(indicator2, setupProperties: false, null, isRestored: false, _renderer.Visible);
		}
		catch (Exception ex)
		{
			BusinessLayer.Core.Instance.Loggers.Log(ex);
		}
	}

	public void Dispose()
	{
		_chart = null;
		_renderer = null;
	}
}
