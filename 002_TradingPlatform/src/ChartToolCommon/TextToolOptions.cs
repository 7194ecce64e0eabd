/*
 * Groups a text tool view's layout settings: side offsets, padding, corner margin and mark width,
 * and the corner radius of the text box. The constructor fills defaults that views then override.
 */
namespace ChartToolCommon
{
	internal class TextToolOptions
	{
		SideOffsets _offset;
		int _padding;
		CornerOptions _corner;
		int _textAreaRadius;

		public SideOffsets Offset
		{
			get
			{
				return _offset;
			}
			internal set
			{
				_offset = value;
			}
		}
		public int Padding
		{
			get
			{
				return _padding;
			}
			internal set
			{
				_padding = value;
			}
		}

		public CornerOptions Corner
		{
			get
			{
				return _corner;
			}
			internal set
			{
				_corner = value;
			}
		}
		public int TextAreaRadius
		{
			get
			{
				return _textAreaRadius;
			}
			internal set
			{
				_textAreaRadius = value;
			}
		}
		public TextToolOptions()
		{
			Offset = new SideOffsets { Top = 7, Bottom = 5, Left = 5, Right = 5 };
			TextAreaRadius = 2;
			Padding = 5;
			// Setting the margin through All gives 5 on each side, while Offset keeps a larger top
			// of 7.
			Corner = new CornerOptions { Margin = new SideOffsets { All = 5 }, LineWidth = 6 };
		}
	}

}
