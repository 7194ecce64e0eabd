/*
 * Asks the application to open a settings plugin for one indicator renderer. The request carries
 * the renderer itself and a title made from the renderer's name and this command's caption.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class ShowIndicatorSettingsChartCommand : IChartCommand, IDisposable
{
	private ChartIndicatorRenderer _renderer;

	public bool Visible => _renderer != null;

	public bool Enabled => _renderer != null;

	public string VisualName => j.ll.겱걘();

	public ShowIndicatorSettingsChartCommand(ChartIndicatorRenderer renderer)
	{
		_renderer = renderer;
	}

	public void Execute()
	{
		// The marker is the renderer's hash code, so repeated requests for the same renderer carry
		// the same marker.
		Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
		{
			Marker = _renderer.GetHashCode().ToString(),
			Name = j.ll.걩겞(),
			Parameters = new PluginParameters().Add(j.ll.걩겡(), _renderer).Add(j.ll.겇(), _renderer?.Name + j.ll.걪() + VisualName)
		});
	}

	public void Dispose()
	{
		_renderer = null;
	}
}
