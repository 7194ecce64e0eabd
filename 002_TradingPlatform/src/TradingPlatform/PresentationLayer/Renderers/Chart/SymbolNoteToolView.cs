/*
 * Draws a symbol note: an icon glyph at the first anchor point, plus an optional text box above or
 * below it with an arrow aimed at the glyph. UpdateTextAreas picks the side for the box, flips it
 * when the preferred side would leave the window, and records the result in _textLocation.
 * GetTextArea reads that side to place the arrow. The glyph is measured once, but its position is
 * refreshed on every draw.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using ChartToolCommon;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	/// <summary>
	///     Represents the view of the Symbol Note tool.
	/// </summary>
	public class SymbolNoteToolView : TextToolView
	{
		private SymbolNoteDataCacheTool _symbolNoteTool;
		/// <summary>
		/// Side the box was actually placed on, which can differ from the tool's TextLocation after
		/// a flip.
		/// </summary>
		private TextAreaLocation _textLocation;

		private RectangleF _symbolArea;
		private bool _isSymbolMeasured;
		private Font _symbolFont;
		private SizeF _symbolSize;

		internal SizeF SymbolSize { get { return _symbolSize; } }
		internal RectangleF SymbolArea { get { return _symbolArea; } }

		public SymbolNoteToolView(DataCacheTool dataCacheTool): base(dataCacheTool)
		{
			_symbolNoteTool = dataCacheTool as SymbolNoteDataCacheTool;

			// Rounded corners of radius 2, and Offset.All of 1 leaves a one-pixel gap on every
			// side between the glyph and the arrow tip.
			Options.TextAreaRadius = 2;
			Options.Offset.All = 1;
		}

		#region BaseMethods

		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			// Hover covers the glyph; the text box counts only when the tool's text is fixed.
			IsHovered = SymbolArea.Contains(x, y);
			if (_symbolNoteTool.IsTextFixed
			)
			{
				IsHovered = IsHovered || SelectedArea.Contains(x, y);
			}

			return IsHovered;
		}
		#endregion

		#region Internal Methods

		internal virtual PointF GetSymbolLocation()
		{
			return new PointF
			{
				X = screenPoints[0][0],
				Y = screenPoints[0][1]
			};
		}

		#endregion


		#region Private Methods

		private void DrawSymbol(Graphics gr)
		{
			if (!_isSymbolMeasured)
			{
				MeasureSymbol(gr);
			}

			_symbolArea.Location = GetSymbolLocation();
			gr.DrawString(_symbolNoteTool.SymbolCode, _symbolFont, dataCacheTool.Pen.Brush, _symbolArea.X, _symbolArea.Y);
		}

		private void MeasureSymbol(Graphics gr)
		{
			_symbolFont = Fonts.ToolsIconsFont24;
			_symbolSize = gr.MeasureString(_symbolNoteTool.SymbolCode, _symbolFont);
			var location = GetSymbolLocation();
			_symbolArea = new RectangleF(location.X, location.Y, _symbolSize.Width, _symbolSize.Height);
			_isSymbolMeasured = true;
		}


		#endregion
		#region Drawing

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			this.DrawSymbol(gr);

			if (selection.CurrentState == SelectionState.Selected)
			{
				DrawAllPoints(gr, ww);
			}

			// The text box is drawn only when the tool has a text area and exactly one point
			// placed.
			if (!_symbolNoteTool.IsTextAreaExist || _symbolNoteTool.PointsInitialized != 1)
			{
				return;
			}

			base.UpdateTextSize(gr);

			// Shifts left by half the text width and by the corner margin so the inner text is
			// centered: anchor 200, width 60 and margin 5 give x 165 and text from 170 to 230.
			var x = screenPoints[0][0] - TextSize.Width / 2 - Options.Corner.Margin.Left;
			UpdateTextAreas(ww, x, _symbolArea.Top);
			if (selection.CurrentState != SelectionState.None || _symbolNoteTool.IsTextFixed)
			{
				base.DrawTextArea(gr, TextArea, SelectedArea);
			}
		}

		private void UpdateTextAreas(ChartWindow window, float x, float y)
		{
			// Clamps x so the box stays Padding pixels inside the window: padding 5, right edge
			// 800 and width 60 allow x from 5 to 735.
			if (x < Options.Padding)
			{
				x = Options.Padding;
			}
			else if (x > (window.ClientRectangle.Right - Options.Padding - TextSize.Width))
			{
				x = window.ClientRectangle.Right - Options.Padding - TextSize.Width;
			}

			_textLocation = _symbolNoteTool.TextLocation;

			// The extra 7 pixels leave room for the arrow, whose tip then lands Offset pixels from
			// the glyph when the top and bottom corner margins are equal.
			var topY = (SymbolArea.Top - Options.Offset.Top - TextSize.Height - Options.Corner.Margin.Top) - 7;
			var bottomY = (SymbolArea.Bottom + Options.Offset.Bottom - Options.Corner.Margin.Bottom) + 7;

			// If the preferred side crosses the top padding or the bottom edge, the opposite side
			// is taken and recorded; any other location keeps the passed y.
			if (_symbolNoteTool.TextLocation == TextAreaLocation.Top)
			{
				y = topY;
				if (topY < Options.Padding)
				{
					y = bottomY;
					_textLocation = TextAreaLocation.Botton;
				}
			}
			else if (_symbolNoteTool.TextLocation == TextAreaLocation.Botton)
			{
				y = bottomY;
				if (bottomY > window.ClientRectangle.Bottom - Options.Padding)
				{
					y = topY;
					_textLocation = TextAreaLocation.Top;
				}
			}

			TextArea = new RectangleF(x + Options.Corner.Margin.Left, y + Options.Corner.Margin.Top, TextSize.Width, TextSize.Height);
			SelectedArea = new RectangleF(x, y, (TextSize.Width + Options.Corner.Margin.Right) + Options.Corner.Margin.Left, (TextSize.Height + Options.Corner.Margin.Bottom) + Options.Corner.Margin.Top);
		}

		/// <summary> Create Symbolic Label Round Text Area </summary>
		public override GraphicsPath GetTextArea(RectangleF textArea)
		{
			var diameter = Options.TextAreaRadius * 2;
			var size = new Size(diameter, diameter);
			var rect = new RectangleF(textArea.Location, size);
			var graphicsPath = new GraphicsPath();
			var arrowX = screenPoints[0][0];
			// Keeps the arrow tip at least diameter plus 3 pixels inside each side of the box.
			if (arrowX < diameter + (int)textArea.Left + 3)
			{
				arrowX = diameter + (int)textArea.Left + 3;
			}
			else if (arrowX > ((int)textArea.Right - 3 - diameter))
			{
				arrowX = (int)textArea.Right - 3 - diameter;
			}

			if (Options.TextAreaRadius == 0)
			{
				graphicsPath.AddRectangle(textArea);
				return graphicsPath;
			}

			// The path runs clockwise from the top-left arc, so the arrow on the top edge is
			// listed left to right and the one on the bottom edge right to left.
			graphicsPath.AddArc(rect, 180f, 90f);

			if (_textLocation == TextAreaLocation.Botton)
			{
				graphicsPath.AddLines(new PointF[3]
				{
					new PointF(arrowX - 6, textArea.Top),
					new PointF(arrowX, textArea.Top - 7),
					new PointF(arrowX + 6, textArea.Top)
				});
			}

			rect.X = (textArea.Right - diameter);
			graphicsPath.AddArc(rect, 270f, 90f);
			rect.Y = (textArea.Bottom - diameter);
			graphicsPath.AddArc(rect, 0f, 90f);

			if (_textLocation == TextAreaLocation.Top)
			{
				graphicsPath.AddLines(new PointF[3]
				{
					new PointF(arrowX + 6, textArea.Bottom),
					new PointF(arrowX, textArea.Bottom + 7),
					new PointF(arrowX - 6, textArea.Bottom)
				});
			}

			rect.X = textArea.Left;
			graphicsPath.AddArc(rect, 90f, 90f);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		#endregion
	}
}
