using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	/// Head and shoulders: seven points (the start, left shoulder, first low, head, second low,
	/// right shoulder, the end), whose neckline runs through the two lows.
	/// </summary>
	public class HeadnShouldersDataCacheTool : FillableDataCacheTool
	{
		public override DrawingType Type => DrawingType.Head_Shoulders;

		public HeadnShouldersDataCacheTool()
		{
			InitPoints(7);
		}

		public override int MinPointsCount => 7;

		public override int MaxPointsCount => 7;
	}
}
