/*
 * Graphics extension helpers for drawing rounded labels, shadowed text and a small checkbox. The
 * DrawRoundedRectangle overloads all end in the public one that takes a RectangleEdgeFilter. That
 * overload builds the outline path, fills it, then adds border, highlight and text in that order.
 * The gradient overload wraps its colors in a vertical gradient brush, and the boolean overload
 * turns its two flags into corner flags. DrawCheckBox reuses the rounded rectangle with theme
 * colors.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using CheckState = TradingPlatform.PresentationLayer.Renderers.Table.CheckState;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers
{
	internal static class GraphicsExtensions
	{
		internal static void DrawRoundedRectangle(this Graphics     graphics,
							   Rectangle      rectangle,
							   string         text,
							   Font           font,
							   Brush          fillBrush,
							   Pen            borderPen,
							   Color          textColor,
							   StringFormat?  format,
							   int            textOffsetY = 2)
		{
			// Uses radius 4, all corners rounded, no highlight, and the rectangle itself as the
			// text layout box.
			DrawRoundedRectangle(graphics, rectangle, 4, text, fillBrush, textColor, borderPen, false, format, font, false, false, textOffsetY);
		}
		internal static void DrawShadowedString(this Graphics             graphics,
							   string                  text,
							   Font                    font,
							   Brush?                  textBrush,
							   Brush?                  shadowBrush,
							   Rectangle               bounds,
							   StringFormat?           format    = null,
							   TextShadowDirection shadowDirection = TextShadowDirection.Themed)
		{
			if (shadowDirection == TextShadowDirection.Themed)
			{
				shadowDirection = TextShadowDirection.Down;
			}

			// The shadow goes one pixel below the bounds for Down and one pixel above otherwise.
			// Bounds is a copy, so the caller's rectangle stays put.
			bounds.Location = new Point(bounds.Location.X, bounds.Location.Y + (shadowDirection == TextShadowDirection.Down ? 1 : -1));

			if (shadowBrush is not null && !string.IsNullOrEmpty(text))
			{
				if (format is null)
				{
					graphics.DrawString(text, font, shadowBrush, bounds);
				}
				else
				{
					graphics.DrawString(text, font, shadowBrush, bounds, format);
				}
			}

			if (textBrush is not null && !string.IsNullOrEmpty(text))
			{
				// Moves back to the original bounds before drawing the text. With Y = 10 and Down,
				// the shadow sits at 11 and the text at 10.
				bounds.Location = new Point(bounds.Location.X, bounds.Location.Y - (shadowDirection == TextShadowDirection.Down ? 1 : -1));
				if (format is null)
				{
					graphics.DrawString(text, font, textBrush, bounds);
				}
				else
				{
					graphics.DrawString(text, font, textBrush, bounds, format);
				}
			}
		}
		public static void DrawRoundedRectangle(this Graphics             graphics,
							   Rectangle               rectangle,
							   int                     radius,
							   string?                 text,
							   Brush                   fillBrush,
							   Color                   textColor,
							   Pen?                    borderPen,
							   bool                    drawHighlight,
							   StringFormat?           format,
							   Font                    font,
							   RectangleEdgeFilter     roundedEdges,
							   Point                   textLocation,
							   int                     textOffsetY = 2,
							   int                     textOffsetX = 0)
		{
			// A zero width or height draws nothing at all, not even a border.
			if (rectangle.Width == 0 || rectangle.Height == 0)
			{
				return;
			}

			GraphicsPath path = new GraphicsPath();
			// Square corners are drawn as two lines along a diameter-sized box, while rounded
			// corners use arcs in a radius-sized box.
			float diameter = radius * 2;
			SizeF cornerSize = new SizeF(diameter, diameter);
			// The corner box starts at the top-left and is moved clockwise below, each move
			// changing one coordinate. For (0, 0, 100, 20) with radius 4 it goes to (92, 0), then
			// (92, 12), then (0, 12).
			RectangleF corner = new RectangleF(rectangle.Location, cornerSize);

			if (roundedEdges.HasFlag(RectangleEdgeFilter.TopLeft))
			{
				path.AddArc(rectangle.X, rectangle.Y, radius, radius, 180, 100);
			}
			else
			{
				path.AddLine(corner.X, corner.Y + corner.Height, corner.X, corner.Y);
				path.AddLine(corner.X, corner.Y,             corner.X + corner.Width, corner.Y);
			}

			corner.X = rectangle.Right - diameter;
			if (roundedEdges.HasFlag(RectangleEdgeFilter.TopRight))
			{
				path.AddArc(rectangle.Right - radius, rectangle.Y, radius, radius, 270, 100);
			}
			else
			{
				path.AddLine(corner.X,             corner.Y, corner.X + corner.Width, corner.Y);
				path.AddLine(corner.X + corner.Width, corner.Y + corner.Height, corner.X + corner.Width, corner.Y);
			}
			corner.Y = rectangle.Bottom - diameter;
			if (roundedEdges.HasFlag(RectangleEdgeFilter.BottomRight))
			{
				path.AddArc(rectangle.Right - radius, rectangle.Bottom - radius, radius, radius, 0, 100);
			}
			else
			{
				path.AddLine(corner.X + corner.Width, corner.Y, corner.X + corner.Width, corner.Y + corner.Height);
				path.AddLine(corner.X,             corner.Y + corner.Height, corner.X + corner.Width, corner.Y + corner.Height);
			}

			corner.X = rectangle.Left;
			if (roundedEdges.HasFlag(RectangleEdgeFilter.BottomLeft))
			{
				path.AddArc(rectangle.X, rectangle.Bottom - radius, radius, radius, 90, 100);
			}
			else
			{
				path.AddLine(corner.X + corner.Width, corner.Y + corner.Height, corner.X, corner.Y + corner.Height);
				path.AddLine(corner.X,             corner.Y + corner.Height, corner.X, corner.Y);
			}

			// Closing the figure joins the last segment back to the start, so fill and border
			// cover the whole outline.
			path.CloseFigure();
			graphics.FillPath(fillBrush, path);

			// Drawn after the fill so the border stays on top.
			if (borderPen is not null)
			{
				graphics.DrawPath(borderPen, path);
			}

			if (drawHighlight)
			{
				// The highlight is white along the bottom and right edges, inset by half the
				// radius, plus an arc at the bottom-right corner.
				graphics.DrawLine(Pens.White, rectangle.Left + radius / 2, rectangle.Bottom - 1, rectangle.Right - radius / 2, rectangle.Bottom - 1);
				graphics.DrawLine(Pens.White, rectangle.Right    - 1, rectangle.Y + radius / 2, rectangle.Right - 1, rectangle.Bottom - radius / 2);
				graphics.DrawArc(Pens.White, rectangle.Right - radius - 1, rectangle.Bottom - radius - 1, radius, radius, 0, 100);
			}

			// No text is drawn without a format or with null or empty text. The offsets apply only
			// to the layout rectangle, not to an explicit textLocation.
			if (format is not null && !string.IsNullOrEmpty(text))
			{
				rectangle.X += textOffsetX;
				rectangle.Y += textOffsetY;
				// Point.Empty means no explicit location, so the text is laid out inside the
				// offset rectangle.
				if (textLocation == Point.Empty)
				{
					graphics.DrawString(text, font, new SolidBrush(textColor), rectangle, format);
				}
				else
				{
					graphics.DrawString(text, font, new SolidBrush(textColor), textLocation, format);
				}
			}
		}
		internal static void DrawRoundedRectangle(this Graphics             graphics,
							   Rectangle               rectangle,
							   int                     radius,
							   string?                 text,
							   Color                   startColor,
							   Color                   endColor,
							   Color                   textColor,
							   Pen?                    borderPen,
							   bool                    drawHighlight,
							   StringFormat?           format,
							   Font                    font,
							   bool                    roundRightOnly,
							   bool                    roundLeftOnly)
		{
			// An angle of 90 degrees runs the gradient vertically, with startColor at the top and
			// endColor at the bottom.
			var gradientBrush = new LinearGradientBrush(rectangle, startColor, endColor, 90);
			DrawRoundedRectangle(graphics, rectangle, radius, text, gradientBrush, textColor, borderPen, drawHighlight, format, font, roundRightOnly, roundLeftOnly);
		}

		internal static void DrawRoundedRectangle(this Graphics             graphics,
							   Rectangle               rectangle,
							   int                     radius,
							   string?                 text,
							   Brush                   fillBrush,
							   Color                   textColor,
							   Pen?                    borderPen,
							   bool                    drawHighlight,
							   StringFormat?           format,
							   Font                    font,
							   bool                    roundRightOnly,
							   bool                    roundLeftOnly,
							   int                     textOffsetY = 2)
		{
			var roundedEdges = RectangleEdgeFilter.All;

			if (roundRightOnly)
			{
				roundedEdges = RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight;
			}

			// Checked last, so when both flags are set only the left corners are rounded.
			if (roundLeftOnly)
			{
				roundedEdges = RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft;
			}

			DrawRoundedRectangle(graphics, rectangle, radius, text, fillBrush, textColor, borderPen, drawHighlight, format, font, roundedEdges, Point.Empty, textOffsetY);
		}

		internal static void DrawCheckBox(this Graphics     graphics,
							   Rectangle      rectangle,
							   CheckState     state)
		{
			// CurrentTheme must be set before drawing, because it is dereferenced without a check.
			var borderPen = new Pen(ThemeManager.Instance.CurrentTheme!.PrimaryBackColor);
			var backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme!.SecondaryBackColor);
			var checkBrush = new SolidBrush(Color.FromArgb(0, 86, 108));

			// Radius 2, empty text and a null format mean only the box and its border are drawn.
			DrawRoundedRectangle(graphics, rectangle, 2, string.Empty, backBrush, default, borderPen, false, null, null, false, false);

			switch (state)
			{
				case CheckState.Unchecked:
					break;
				// Only the checked state adds anything: a glyph from the icon font in a fixed
				// color, shifted 3 pixels left.
				case CheckState.Checked:

					graphics.DrawString("в", TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont12, checkBrush,
								 rectangle.X - 3, rectangle.Y);

					break;
				case CheckState.Indeterminate:
					break;
				default:
					break;
			}
		}
	}
}
