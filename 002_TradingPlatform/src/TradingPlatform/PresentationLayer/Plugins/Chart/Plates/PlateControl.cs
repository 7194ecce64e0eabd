/*
 * A square button with a text glyph, drawn at Bounds, whose hover state is set from mouse
 * positions and whose Clicked event fires only while it is hovered. Callers must place Bounds and
 * call UpdateHover before Click, because Click checks the stored hover flag, not the click
 * location.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Chart.Plates
{
	internal class PlateControl
	{
		private readonly StringFormat stringFormat;

		public Rectangle Bounds;

		private int height;

		private Font font;

		private string glyph;

		private bool isHovered;

		internal int Height
		{
			get
			{
				return height;
			}
			set
			{
				// Setting the same value is skipped; any change makes Bounds a square of that
				// size.
				if (height == value)
				{
					return;
				}
				height = value;
				Bounds.Height = value;
				Bounds.Width = value;
			}
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public string Glyph
		{
			get
			{
				return glyph;
			}
			set
			{
				glyph = value;
			}
		}

		public bool IsHovered
		{
			get
			{
				return isHovered;
			}
			private set
			{
				isHovered = value;
			}
		}

		internal event Action Clicked;

		public PlateControl(string glyph)
		{
			Glyph = glyph;
			Bounds = default(Rectangle);
			// height starts at 0, so this always takes effect and makes Bounds 20 by 20.
			Height = 20;
			stringFormat = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
		}

		internal void Draw(Graphics g, Brush backgroundHoverBrush, Brush backgroundBrush, Brush textBrush)
		{
			// Hover picks the background, and the glyph is centred in Bounds.
			Brush brush = (IsHovered ? backgroundHoverBrush : backgroundBrush);
			g.FillRectangle(brush, Bounds);
			g.DrawString(Glyph, Font, textBrush, Bounds, stringFormat);
		}

		internal void ResetHover()
		{
			IsHovered = false;
		}

		internal bool UpdateHover(ChartMouseNativeEventArgs e)
		{
			IsHovered = Bounds.Contains(e.Location);
			return IsHovered;
		}

		internal bool Click(ChartMouseNativeEventArgs e)
		{
			if (IsHovered)
			{
				Clicked?.Invoke();
				return true;
			}
			return false;
		}
	}
}
