/*
 * A chart window made with no parents for the preview. It skips drawing pointers and, after the
 * base layout, sets its padding to 2 on the left and 1 elsewhere.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartPreviewWindow : ChartWindow
{
	public ChartPreviewWindow()
		: base(null, null)
	{
	}

	protected override void DrawAllPointers(Graphics gr, ChartRendererDrawingAdvancedParams par)
	{
	}

	public override void OnLayout(ChartPriceScaleLayoutInfo info = null)
	{
		base.OnLayout(info);
		PaddingLeft = 2;
		PaddingRight = (PaddingTop = (PaddingBottom = 1));
	}
}
