/*
 * Holds the corner margin and corner mark line width that text tool views use around the text
 * area.
 */
namespace ChartToolCommon
{
	internal class CornerOptions
	{
		SideOffsets _margin;
		int _lineWidth;
		public SideOffsets Margin
		{
			get
			{
				return _margin;
			}
			internal set
			{
				_margin = value;
			}
		}

		public int LineWidth
		{
			get
			{
				return _lineWidth;
			}
			internal set
			{
				_lineWidth = value;
			}
		}
	}
}
