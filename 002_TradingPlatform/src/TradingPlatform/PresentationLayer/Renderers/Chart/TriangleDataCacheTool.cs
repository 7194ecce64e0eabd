/*
 * Defines a fillable triangle drawing whose minimum and maximum point counts are both three, so it
 * holds exactly three anchor points.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class TriangleDataCacheTool : FillableDataCacheTool
	{
		public override DrawingType Type => DrawingType.Triangle;

		public TriangleDataCacheTool()
		{
			InitPoints(3);
		}

		public override int MinPointsCount => 3;

		public override int MaxPointsCount => 3;
	}
}
