/*
 * Opens the overlay settings plugin for an existing overlay. It passes the overlay, a callback
 * that calls AddOverlaySymbol on the overlay's chart, and a flag of true, where
 * OpenOverlayScreenChartCommand passes false for a new overlay.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class ShowOverlaySettingsChartCommand : IChartCommand, IDisposable
{
	private ChartOverlay _overlay;

	public bool Visible => _overlay != null;

	public bool Enabled => _overlay != null;

	public string VisualName => j.ll.겱걘();

	public ShowOverlaySettingsChartCommand(ChartOverlay overlay)
	{
		_overlay = overlay;
	}

	public void Execute()
	{
		// The overlay is copied to a local so the callback still holds it after Dispose clears the
		// field.
		ChartOverlay overlay = _overlay;
		PluginParameters parameters = new PluginParameters(j.ll.걉(), _overlay).Add(j.ll.걼겓(), new Action(delegate
		{
			overlay.Chart.AddOverlaySymbol(overlay, true, false);
		})).Add(j.ll.건결(), true);
		ChartOverlay chartOverlay = _overlay;
		long? chartId = chartOverlay?.Chart?.ChartID;
		// Nullable ToString and string concatenation turn missing parts into empty text. For
		// example, chart id 7 with symbol ES gives "7ES", and a missing chart with symbol ES gives
		// "ES".
		string marker = chartId.ToString() + _overlay?.Symbol?.Name;
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Name = j.ll.건겔(),
			Parameters = parameters,
			Marker = marker
		});
	}

	public void Dispose()
	{
		_overlay = null;
	}
}
