/*
 * Holds a start and end index pair; nothing here orders or checks them.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Tables
{
	internal struct SelectionRange
	{
		public int Start { get; set; }
		public int End { get; set; }

		public SelectionRange(int start,
						int end)
		{
			Start = start;
			End   = end;
		}
	}
}
