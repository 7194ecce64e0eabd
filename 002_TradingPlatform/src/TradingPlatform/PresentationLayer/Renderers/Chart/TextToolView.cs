/*
 * Draws a text tool: the measured text in a filled, bordered box whose bottom margin ends at the
 * first anchor point. Corner marks are added when the tool is selected and unlocked, and anchor
 * points when it is selected. Text size is cached in TextSize and remeasured by UpdateTextSize
 * when the flag set by OnTextChanged is up or no size exists yet. Subclasses reuse DrawTextArea
 * and change the box outline by overriding GetTextArea.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using System.Linq;
using System.Drawing.Drawing2D;
using ChartToolCommon;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class TextToolView : ToolView
	{
		internal TextToolOptions Options { get; set; }

		internal RectangleF TextArea { get; set; }

		internal RectangleF SelectedArea { get; set; }

		internal bool IsHovered { get; set; }
		/// <summary>
		/// dcTool must be a TextDataCacheTool: a failed cast leaves this null, and the event
		/// subscription in the constructor then throws.
		/// </summary>
		private TextDataCacheTool _textDataCacheTool;
		internal SizeF TextSize { get; set; }
		private bool update;
		public override string Title => StringTable.TextToolTitle();

		public TextToolView(DataCacheTool dcTool)
			: base(dcTool)
		{
			Options = new TextToolOptions();
			Options.Corner.Margin.All = 5;
			Options.Corner.LineWidth = 7;
			// Radius 0 makes GetTextArea return a plain rectangle.
			Options.TextAreaRadius = 0;
			TextSize = SizeF.Empty;
			_textDataCacheTool = dcTool as TextDataCacheTool;
			_textDataCacheTool.OnTextChanged += dcTool_OnTextChanged;
		}

		/// <summary>
		/// Only raises the flag; measuring waits for the next UpdateTextSize, which has a Graphics.
		/// </summary>
		void dcTool_OnTextChanged()
		{
			update = true;
		}

		#region BaseMethods
		public override bool IsSelectCheck(int x, int y, System.Drawing.Rectangle screenRect)
		{
			IsHovered = SelectedArea.Contains(x, y) || base.IsSelectCheck(x, y, screenRect);
			return IsHovered;
		}
		#endregion
		#region PrivateMethods

		internal void DrawTextArea(Graphics gr, RectangleF textArea, RectangleF selectRect)
		{
			this.UpdateTextSize(gr);

			if (selection.CurrentState == SelectionState.Selected && !Locked)
			{
				this.DrawCorners(gr, selectRect, IsHovered);
			}

			var path = GetTextArea(textArea);
			// Fill first, then border, then text, so each layer draws over the one before.
			gr.FillPath(_textDataCacheTool.BackGroundBrush, path);
			gr.DrawPath(_textDataCacheTool.BorderPen, path);

			gr.DrawString(_textDataCacheTool.Text, _textDataCacheTool.Font, _textDataCacheTool.FontBrush, textArea, new StringFormat
			{
				Alignment = _textDataCacheTool.TextAlignment,
				LineAlignment = StringAlignment.Center
			});
		}

		internal void SetTextLocation(float x, float y)
		{
			TextArea = new RectangleF(x, y, TextSize.Width, TextSize.Height);
			// SelectedArea grows the text area by the corner margins: text 60x20 at (170,275) with
			// margins 5 gives (165,270,70,30).
			SelectedArea = new RectangleF(TextArea.X - Options.Corner.Margin.Left, TextArea.Y - Options.Corner.Margin.Top,
				TextArea.Width + Options.Corner.Margin.Left + Options.Corner.Margin.Right,
				TextArea.Height + Options.Corner.Margin.Bottom + Options.Corner.Margin.Top);
		}

		internal void UpdateTextSize(Graphics gr)
		{
			// Measures when the change flag is set or no size has been stored yet.
			if (update || TextSize == default(SizeF))
			{
				TextSize = GetTextSize(gr);
				update = true;
			}
		}

		#endregion
		#region Public Methods
		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			base.Draw(gr, ww, param);

			_textDataCacheTool.FontColor = _textDataCacheTool.Color;

			this.UpdateTextSize(gr);

			float x = screenPoints[0][0] - TextSize.Width / 2;
			// The selected area's bottom edge lands on the anchor: anchor (200,300), text 60x20
			// and margin 5 put the text at (170,275) and the selection bottom at 300.
			var y = screenPoints[0][1] - TextSize.Height - Options.Corner.Margin.Bottom;

			this.SetTextLocation(x, y);

			this.DrawTextArea(gr, TextArea, SelectedArea);

			if (selection.CurrentState == SelectionState.Selected)
			{
				DrawAllPoints(gr, ww);
			}
		}

		/// <summary>
		/// Draws an L-shaped mark at each corner of rect, each arm LineWidth long; the vertical
		/// arms run one pixel past the corner.
		/// </summary>
		private void DrawCorners(Graphics gr, RectangleF rect, bool isHovered)
		{
			var pen = isHovered ? _textDataCacheTool.CornerHighlightedPen : _textDataCacheTool.CornerPen;
			var lineWidth = Options.Corner.LineWidth;

			gr.DrawLine(pen, rect.X, (rect.Y + lineWidth), rect.X, (rect.Y - 1));
			gr.DrawLine(pen, rect.X, rect.Y, (rect.X + lineWidth), rect.Y);
			gr.DrawLine(pen, rect.Right, (rect.Y + lineWidth), rect.Right, (rect.Y - 1));
			gr.DrawLine(pen, rect.Right, rect.Y, (rect.Right - lineWidth), rect.Y);
			gr.DrawLine(pen, rect.X, (rect.Bottom - lineWidth), rect.X, (rect.Bottom + 1));
			gr.DrawLine(pen, rect.X, rect.Bottom, (rect.X + lineWidth), rect.Bottom);
			gr.DrawLine(pen, rect.Right, (rect.Bottom - lineWidth), rect.Right, (rect.Bottom + 1));
			gr.DrawLine(pen, rect.Right, rect.Bottom, (rect.Right - lineWidth), rect.Bottom);
		}

		#endregion
		#region InternalMethods
		public virtual GraphicsPath GetTextArea(RectangleF textArea)
		{
			var diameter = Options.TextAreaRadius * 2;
			var size = new Size(diameter, diameter);
			var rect = new RectangleF(textArea.Location, size);
			var graphicsPath = new GraphicsPath();
			if (Options.TextAreaRadius == 0)
			{
				graphicsPath.AddRectangle(textArea);
				return graphicsPath;
			}

			// Builds a rounded rectangle clockwise from the top-left, moving one square of side
			// twice the radius to each corner for a quarter arc.
			graphicsPath.AddArc(rect, 180f, 90f);
			rect.X = textArea.Right - diameter;
			graphicsPath.AddArc(rect, 270f, 90f);
			rect.Y = textArea.Bottom - diameter;
			graphicsPath.AddArc(rect, 0f, 90f);
			rect.X = textArea.Left;
			graphicsPath.AddArc(rect, 90f, 90f);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		#endregion
		#region ProtectedMethods
		protected SizeF GetTextSize(Graphics gr)
		{
			return gr.MeasureString(_textDataCacheTool.Text.Replace(StringTable.TextSearchValue(), StringTable.TextReplaceValue()), _textDataCacheTool.Font);
		}
		#endregion
	}
}
