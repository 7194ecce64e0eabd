/*
 * Command that removes all overlays from the chart in a single Chart call. It is hidden on
 * DomSurfaceChart and TPOChart and enabled only while the chart holds at least one overlay.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Overlays;

public class RemoveAllOverlaysChartCommand : IChartCommand, IDisposable
{
	private Chart _chart;

	/// <summary>
	/// A null chart is neither subtype, so the explicit null check is what hides the item after
	/// Dispose.
	/// </summary>
	public bool Visible => _chart != null && !(_chart is DomSurfaceChart) && !(_chart is TPOChart);

	public bool Enabled
	{
		get
		{
			if (_chart != null)
			{
				return _chart.Overlays.Any();
			}
			return false;
		}
	}

	public string VisualName => j.ll.건걸();

	public RemoveAllOverlaysChartCommand(Chart chart)
	{
		_chart = chart;
	}

	public void Execute()
	{
		_chart.RemoveAllOverlays();
	}

	public void Dispose()
	{
		_chart = null;
	}
}
