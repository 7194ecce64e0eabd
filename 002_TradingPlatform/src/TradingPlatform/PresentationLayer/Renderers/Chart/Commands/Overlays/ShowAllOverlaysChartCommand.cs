/*
 * Command that shows the main price renderer of every overlay on the chart. It is enabled only
 * while at least one overlay is hidden.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class ShowAllOverlaysChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	public bool Visible => _chart != null;

	/// <summary>
	/// MainPriceRenderer is dereferenced here and in Execute without a null check, so every overlay
	/// must have one.
	/// </summary>
	public bool Enabled => _chart?.Overlays.Any((ChartOverlay a) => !a.MainPriceRenderer.Visible) ?? false;

	public string VisualName => j.ll.건걊();

	public ShowAllOverlaysChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		foreach (ChartOverlay overlay in _chart.Overlays)
		{
			overlay.MainPriceRenderer.Visible = true;
		}
	}

	public void Dispose()
	{
		_chart = null;
	}
}
