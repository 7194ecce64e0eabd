/*
 * A mutable pair of double bounds, both zero until set.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class MinMax
{
	public double Min;

	public double Max;
}
