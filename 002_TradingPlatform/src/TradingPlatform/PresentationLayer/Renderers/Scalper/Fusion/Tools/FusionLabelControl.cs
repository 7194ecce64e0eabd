/*
 * Draws a tool as a rectangular label: a background fill, a side-coloured fill with a border, text
 * fitted to the width, and a close glyph when a close rectangle is set. Each Draw call runs
 * UpdateBounds to recompute BodyRect and TextRect, and that also refreshes which button the mouse
 * is over, so hover highlighting follows the latest bounds. OnThemeChanged creates the brushes and
 * pens that Draw uses, so it has to run before the first Draw. Count, DrawItems, GetItem and Reset
 * return single-tool defaults here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering;


namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Tools
{
internal abstract class FusionLabelControl : FusionTool
{
protected const int DefaultWidth = 18;
protected const int DefaultHeight = 18;
/// <summary>
/// Raised by the group subclass when Detach leaves one member or none.
/// </summary>
public Action GroupDissolved;
/// <summary>
/// Stays empty at this level. While it is empty, no close glyph is drawn and UpdateHoveredButton
/// never marks a button as hovered.
/// </summary>
public Rectangle CloseButtonRect;
protected Rectangle TextRect;
protected Rectangle BodyRect;
protected Rectangle HoveredButtonRect;
protected Pen BorderPen;
protected Pen HoverBorderPen;
private Pen PendingBorderPen;
protected Pen HoverPendingBorderPen;
protected SolidBrush CloseBrush;
protected SolidBrush CloseHoverBrush;
protected Brush BackgroundBrush;
public virtual int Count
{
	get
	{
		return 1;
	}
}
protected virtual IEnumerable<TextComponent> ToolInfoText
{
	get
	{
		return Array.Empty<TextComponent>();
	}
}
public FusionLabelControl(FusionSettings settings) : base(settings)
{
}
protected override void UpdateBounds(Rectangle bounds)
{
	base.UpdateBounds(bounds);
	// The body matches the bounds exactly. The text area starts one pixel to the right but keeps
	// the full width.
	Rectangle body = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
	this.BodyRect = body;
	int textWidth = body.Width;
	int textLeft = body.Left + 1;
	this.TextRect = new Rectangle(textLeft, body.Y, Math.Max(0, textWidth), body.Height);
	this.UpdateHoveredButton(this.MousePosition);
}
public override void Draw(Graphics graphics, Rectangle bounds, FusionDrawContext context)
{
	base.Draw(graphics, bounds, context);
	this.UpdateBounds(bounds);
	Brush fillBrush;
	Pen borderPen;
	// The hover fill is used only when the mouse is over the body and not over the close button.
	// Over the button, the button rectangle gets the highlight instead.
	if (this.IsHover && this.HoveredButtonRect.IsEmpty)
	{
		fillBrush = this.HoverBrush;
		borderPen = this.PendingModify ? this.HoverPendingBorderPen : this.HoverBorderPen;
	}
	else
	{
		fillBrush = this.FillBrush;
		borderPen = this.PendingModify ? this.PendingBorderPen : this.BorderPen;
	}
	// The settings background is painted first so that a translucent side colour blends with it
	// rather than with whatever was drawn underneath.
	graphics.FillRectangle(this.BackgroundBrush, this.BodyRect);
	graphics.FillRectangle(fillBrush, this.BodyRect);
	graphics.DrawRectangle(borderPen, this.BodyRect);
	if (!this.HoveredButtonRect.IsEmpty)
	{
		graphics.FillRectangle(this.HoverBrush, this.HoveredButtonRect);
	}
	IEnumerable<TextComponent> texts = this.ToolInfoText;
	// No text is drawn when the text area is 8 px wide or narrower.
	if (!this.TextRect.IsEmpty && this.TextRect.Width > 8 && texts.Any())
	{
		texts = from text in texts
		orderby text.ShowPriority
		select text;
		// Texts are dropped in ascending ShowPriority order until the rest fit with at least 5 px
		// to spare, and one is always kept. For example, widths 40, 30 and 20 in an 80 px area:
		// 90−80=10 is greater than −5, so the first is dropped; 50−80=−30 is not, so two remain.
		while (texts.Count() > 1 && texts.Sum(text => graphics.MeasureString(text.Text, this.TextFont).Width) - this.TextRect.Width > -5f)
		{
			texts = texts.Skip(1);
		}
		// A single survivor fills the whole TextRect. Several are laid out left to right in
		// PositionIndex order, each in a box of its measured width plus 2 px, using its own brush
		// when it has one.
		if (texts.Count() == 1)
		{
			TextComponent single = texts.First<TextComponent>();
			graphics.DrawString(single.Text, this.TextFont, this.ForeBrush, this.TextRect, this.TextFormat);
		}
		else
		{
			texts = from text in texts
			orderby text.PositionIndex
			select text;
			int left = this.TextRect.Left;
			foreach (TextComponent text in texts)
			{
				int width = (int)graphics.MeasureString(text.Text, this.TextFont).Width + 2;
				Rectangle textBounds = new Rectangle(left, this.TextRect.Y, width, this.TextRect.Height);
				left += textBounds.Width;
				graphics.DrawString(text.Text, this.TextFont, text.TextBrush ?? this.ForeBrush, textBounds, this.TextFormat);
			}
		}
	}
	this.DrawCloseButton(graphics);
}
protected virtual void DrawCloseButton(Graphics graphics)
{
	if (this.CloseButtonRect.IsEmpty)
	{
		return;
	}
	SolidBrush brush = (this.IsHover ? this.CloseHoverBrush : this.CloseBrush);
	// The glyph is drawn 5 px left of the rectangle and centred vertically by font height, plus 1
	// px.
	graphics.DrawString(FusionStrings.CloseSymbol(), this.SymbolFont, brush, this.CloseButtonRect.Left - 5, this.CloseButtonRect.Y + (this.CloseButtonRect.Height - this.SymbolFont.Height) / 2 + 1);
}
public virtual void Reset()
{
	return;
}
public virtual void DrawItems(Graphics graphics, Rectangle bounds, int itemHeight, FusionDrawContext context, Font font)
{
	return;
}
public virtual FusionTool GetItem(int index)
{
	return default(FusionTool);
}
public override void OnThemeChanged()
{
	base.OnThemeChanged();
	this.BackgroundBrush = new SolidBrush(this.Settings.BackColor);
	Color backColor;
	switch (this.ToolSide)
	{
		case Side.Buy:
			// When a colour set is missing, the colour falls back to Color.Empty, whose alpha is
			// 0, so the fill is transparent.
			backColor = this.Settings.BuyColors?.BackColor ?? Color.Empty;
			break;
		case Side.Sell:
			backColor = this.Settings.SellColors?.BackColor ?? Color.Empty;
			break;
		default:
			backColor = this.Settings.DefaultColors?.BackColor ?? Color.Empty;
			break;
	}
	Color foreColor;
	switch (this.ToolSide)
	{
		case Side.Buy:
			foreColor = this.Settings.BuyColors?.ForeColor ?? Color.Empty;
			break;
		case Side.Sell:
			foreColor = this.Settings.SellColors?.ForeColor ?? Color.Empty;
			break;
		default:
			foreColor = this.Settings.DefaultColors?.ForeColor ?? Color.Empty;
			break;
	}
	this.FillBrush = new SolidBrush(backColor);
	Color hoverColor;
	Color borderColor;
	// Hover and border colours change only the alpha. Below 200, 25 and 50 are added, capped at
	// 255; otherwise they are subtracted. For example, alpha 120 gives hover 145 and border 170,
	// and alpha 230 gives hover 205 and border 180.
	if (backColor.A < 200)
	{
		hoverColor = Color.FromArgb(Math.Min(255, backColor.A + 25), backColor);
		borderColor = Color.FromArgb(Math.Min(255, backColor.A + 50), backColor);
	}
	else
	{
		hoverColor = Color.FromArgb(Math.Max(0, backColor.A - 25), backColor);
		borderColor = Color.FromArgb(Math.Max(0, backColor.A - 50), backColor);
	}
	this.HoverBrush = new SolidBrush(hoverColor);
	// Inset alignment keeps the solid borders inside BodyRect. The dashed pending pens keep the
	// default alignment.
	this.BorderPen = new Pen(borderColor)
	{
		Alignment = PenAlignment.Inset
	};
	this.HoverBorderPen = new Pen(backColor)
	{
		Alignment = PenAlignment.Inset
	};
	this.PendingBorderPen = new Pen(borderColor)
	{
		DashStyle = DashStyle.Dash
	};
	this.HoverPendingBorderPen = new Pen(backColor)
	{
		DashStyle = DashStyle.Dash
	};
	this.CloseBrush = new SolidBrush(foreColor);
	this.CloseHoverBrush = new SolidBrush(foreColor);
}
public void UpdateHoveredButton(Point point)
{
	// The hover state is cleared first. Point.Empty (0,0) is treated as no mouse position.
	this.HoveredButtonRect = Rectangle.Empty;
	if (point.IsEmpty)
	{
		return;
	}
	if (!this.CloseButtonRect.Contains(point))
	{
		return;
	}
	this.HoveredButtonRect = this.CloseButtonRect;
}
}
}
