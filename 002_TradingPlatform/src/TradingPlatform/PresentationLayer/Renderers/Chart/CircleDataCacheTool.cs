/*
 * Fillable drawing tool of type CircleCache taking exactly two user points plus 80 additional
 * points, so it starts with 2 + 80 = 82 point slots.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class CircleDataCacheTool : FillableDataCacheTool
	{
		public override DrawingType Type
		{
			get { return DrawingType.CircleCache; }
		}

		public CircleDataCacheTool()
		{
			InitPoints(82);
		}

		public override int MinPointsCount
		{
			get { return 2; }
		}

		public override int MaxPointsCount
		{
            get { return 2; }
		}

		public override int AdditionalPointsCount { get { return 80; } }
	}
}
