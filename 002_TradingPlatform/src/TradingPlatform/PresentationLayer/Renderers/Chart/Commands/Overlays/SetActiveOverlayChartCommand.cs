/*
 * Checkable command that makes its overlay the chart's active overlay. It is shown and enabled
 * only when both the chart and the overlay are set.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class SetActiveOverlayChartCommand : IChartCommand, IDisposable, ICheckable
{
	private Chart _chart;

	private ChartOverlay _overlay;

	public bool IsActive
	{
		get
		{
			if (_chart != null && _overlay != null)
			{
				// The check mark is on only while the chart's ActiveOverlay equals this command's
				// overlay.
				return _chart.ActiveOverlay == _overlay;
			}
			return false;
		}
	}

	public bool Visible
	{
		get
		{
			if (_chart != null)
			{
				return _overlay != null;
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
				return _overlay != null;
			}
			return false;
		}
	}

	/// <summary>
	/// The caption is the overlay symbol's name, so it is null when the overlay or its symbol is
	/// missing.
	/// </summary>
	public string VisualName => _overlay?.Symbol?.Name;

	public SetActiveOverlayChartCommand(Chart chart, ChartOverlay overlay)
	{
		_chart = chart;
		_overlay = overlay;
	}

	public void Execute()
	{
		_chart.ActiveOverlay = _overlay;
	}

	public void Dispose()
	{
		_chart = null;
		_overlay = null;
	}
}
