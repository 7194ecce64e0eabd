/*
 * Stores pixel offsets for the four sides of a box; setting All writes one value to each side.
 */
namespace ChartToolCommon
{
	internal class SideOffsets
	{
		int _all;
		int _top;
		int _bottom;
		int _left;
		int _right;

		public int Top
		{
			get
			{
				return _top;
			}
			set
			{
				_top = value;
			}
		}
		public int Bottom
		{
			get
			{
				return _bottom;
			}
			set
			{
				_bottom = value;
			}
		}
		public int Left
		{
			get
			{
				return _left;
			}
			internal set
			{
				_left = value;
			}
		}
		public int Right
		{
			get
			{
				return _right;
			}
			internal set
			{
				_right = value;
			}
		}
		public int All
		{
			get
			{
				return _all;
			}
			set
			{
				int a;
				int b;
				// Top and Bottom get the value, then Right and Left through the locals, so All = 5
				// sets 5 on each side.
				Top = b = Bottom = value;
				Right = a = b;
				Left = a;
			}
		}
	}
}
