/*
 * Checkable command that flips one indicator renderer's Visible flag. IsActive mirrors that flag
 * so the menu can show a check mark. After Dispose the command reads as hidden, disabled and
 * unchecked.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Indicators;

public class ChangeIndicatorVisibilityChartCommand : IChartCommand, IDisposable, ICheckable
{
	private ChartIndicatorRenderer _renderer;

	public bool IsActive => _renderer?.Visible ?? false;

	public bool Visible => _renderer != null;

	public bool Enabled => _renderer != null;

	public string VisualName => j.ll.견();

	public ChangeIndicatorVisibilityChartCommand(ChartIndicatorRenderer renderer)
	{
		_renderer = renderer;
	}

	public void Execute()
	{
		_renderer.Visible = !_renderer.Visible;
	}

	public void Dispose()
	{
		_renderer = null;
	}
}
