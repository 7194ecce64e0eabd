/*
 * Defines a chart drawing of the based-tool type that is created with its single anchor point
 * ready.
 */
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class TradingToolBaseDataCacheTool : DataCacheTool
	{
		public override DrawingType Type => DrawingType.BasedTool;

		public TradingToolBaseDataCacheTool()
		{
			InitPoints(1);
		}

		public override int MinPointsCount => 1;
	}
}
