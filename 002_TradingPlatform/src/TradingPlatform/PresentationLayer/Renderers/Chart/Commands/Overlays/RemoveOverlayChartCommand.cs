/*
 * Command that removes one overlay from the chart it belongs to, found through the overlay's own
 * Chart property. An overlay without a chart, or a disposed command, is hidden and disabled.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class RemoveOverlayChartCommand : IChartCommand, IDisposable
{
	private ChartOverlay _overlay;

	public bool Visible => _overlay?.Chart != null;

	public bool Enabled => _overlay?.Chart != null;

	public string VisualName => j.ll.걼겑();

	public RemoveOverlayChartCommand(ChartOverlay overlay)
	{
		_overlay = overlay;
	}

	public void Execute()
	{
		_overlay.Chart.RemoveOverlay(_overlay);
	}

	public void Dispose()
	{
		_overlay = null;
	}
}
