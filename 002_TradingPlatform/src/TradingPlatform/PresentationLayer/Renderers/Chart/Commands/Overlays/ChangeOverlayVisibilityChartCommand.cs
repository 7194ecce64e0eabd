/*
 * Checkable command that flips the Visible flag of an overlay's main price renderer. Visible,
 * Enabled and IsActive all depend on that renderer existing, and all read false once Dispose
 * clears the overlay.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class ChangeOverlayVisibilityChartCommand : IChartCommand, IDisposable, ICheckable
{
	private ChartOverlay _overlay;

	public bool IsActive => _overlay?.MainPriceRenderer?.Visible ?? false;

	public bool Visible => _overlay?.MainPriceRenderer != null;

	public bool Enabled => _overlay?.MainPriceRenderer != null;

	public string VisualName => j.ll.견();

	public ChangeOverlayVisibilityChartCommand(ChartOverlay overlay)
	{
		_overlay = overlay;
	}

	public void Execute()
	{
		_overlay.MainPriceRenderer.Visible = !_overlay.MainPriceRenderer.Visible;
	}

	public void Dispose()
	{
		_overlay = null;
	}
}
