/*
 * Command that marks a plate overlay as selected. It is shown only while the plate is not yet
 * selected, so it drops out of the menu once it has run.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class SetActiveOverlayPlateChartCommand : IChartCommand, IDisposable
{
	private PlateOverlay _plateOverlay;

	public bool Visible => _plateOverlay != null && !_plateOverlay.Selected;

	public bool Enabled => _plateOverlay != null;

	public string VisualName => j.ll.건걜();

	public SetActiveOverlayPlateChartCommand(PlateOverlay plateOverlay)
	{
		_plateOverlay = plateOverlay;
	}

	public void Execute()
	{
		_plateOverlay.Selected = true;
	}

	public void Dispose()
	{
		_plateOverlay = null;
	}
}
