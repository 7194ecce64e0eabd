/*
 * Adds take-profit and stop-loss buttons beside a label while it is hovered and nothing is being
 * dragged. For a Buy tool they sit at the left edge, take-profit above and stop-loss below. For
 * Sell or no side they move to the right edge and swap, stop-loss above and take-profit below.
 * HitTest turns a point in the band one label-height above or below into a new tool from
 * CreateTakeProfit or CreateStopLoss. IsHit widens the hit area in the same way when settings
 * allow new SL/TP. Subclasses report whether each order type is allowed and already present.
 */
#nullable enable
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Tools;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Rendering;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Fusion.Trading
{
internal abstract class FusionTradingControl : FusionLabelControl
{
protected System.Drawing.StringFormat ButtonTextFormat;
protected abstract bool AllowTP { get; }
protected abstract bool AllowSL { get; }
protected abstract bool AlreadyHasTp { get; }
protected abstract bool AlreadyHasSl { get; }
public FusionTradingControl(FusionSettings settings) : base(settings)
{
	return;
}
protected abstract FusionTool CreateStopLoss();
protected abstract FusionTool CreateTakeProfit();
public override void OnThemeChanged()
{
	base.OnThemeChanged();
	// Centres the button captions. Draw depends on this having run.
	this.ButtonTextFormat = new System.Drawing.StringFormat()
	{
		Alignment = System.Drawing.StringAlignment.Center,
		LineAlignment = System.Drawing.StringAlignment.Center
	};
	return;
}
public override void Draw(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, FusionDrawContext context)
{
	// A null context counts as no drag. A dragged price of NaN means no price drag is under way.
	if (this.IsHover && (context == null || context.DragState == FusionDragState.None) && double.IsNaN(this.CurrentDraggedPrice))
	{
		if (this.AllowTP && !this.AlreadyHasTp)
		{
			System.Drawing.Rectangle takeProfitRect = this.GetTakeProfitButtonRect(bounds);
			graphics.FillRectangle(this.BackgroundBrush, takeProfitRect);
			graphics.DrawRectangle(this.HoverBorderPen, takeProfitRect);
			graphics.DrawString(FusionStrings.TakeProfitLabel(), this.TextFont, this.ForeBrush, takeProfitRect, this.ButtonTextFormat);
		}
		if (this.AllowSL && !this.AlreadyHasSl)
		{
			System.Drawing.Rectangle stopLossRect = this.GetStopLossButtonRect(bounds);
			graphics.FillRectangle(this.BackgroundBrush, stopLossRect);
			graphics.DrawRectangle(this.HoverBorderPen, stopLossRect);
			graphics.DrawString(FusionStrings.StopLossLabel(), this.TextFont, this.ForeBrush, stopLossRect, this.ButtonTextFormat);
		}
	}
	// The base label is drawn after the buttons, so the body paints over any overlap.
	base.Draw(graphics, bounds, context);
}
public override FusionTool HitTest(System.Drawing.Point point, System.Drawing.Rectangle bounds)
{
	// The bands are one bounds-height tall. For example, with Y=100 and H=18, isAbove covers Y
	// 83..99 and isBelow covers Y 118..135. X is not checked here.
	bool isAbove = point.Y < bounds.Top && bounds.Top - point.Y < bounds.Height;
	bool isBelow = point.Y >= bounds.Bottom && point.Y - bounds.Bottom < bounds.Height;
	// Buy maps above to take-profit and below to stop-loss. Any other side reverses this. A
	// disallowed or already filled slot falls through to base.
	if (this.ToolSide == Side.Buy)
	{
		if (isAbove)
		{
			if (this.AllowTP && !this.AlreadyHasTp)
			{
				return this.CreateTakeProfit();
			}
		}
		else if (isBelow && this.AllowSL && !this.AlreadyHasSl)
		{
			return this.CreateStopLoss();
		}
	}
	else if (isAbove)
	{
		if (this.AllowSL && !this.AlreadyHasSl)
		{
			return this.CreateStopLoss();
		}
	}
	else if (isBelow && this.AllowTP && !this.AlreadyHasTp)
	{
		return this.CreateTakeProfit();
	}
	return base.HitTest(point, bounds);
}
public override bool IsHit(System.Drawing.Point point, System.Drawing.Rectangle bounds)
{
	if (base.IsHit(point, bounds))
	{
		return true;
	}
	if (!this.Settings.AllowNewSLTP)
	{
		return false;
	}
	// For a given side both buttons share the same X column, so the take-profit rectangle stands
	// in for both. Both edges are exclusive: for a Buy tool with X=10 and H=18, only X 11..27
	// passes.
	System.Drawing.Rectangle buttonRect = this.GetTakeProfitButtonRect(bounds);
	if (point.X <= buttonRect.Left || point.X >= buttonRect.Right)
	{
		return false;
	}
	if (point.Y < bounds.Top && bounds.Top - point.Y < bounds.Height)
	{
		return true;
	}
	if (point.Y >= bounds.Bottom && point.Y - bounds.Bottom < bounds.Height)
	{
		return true;
	}
	return false;
}
private System.Drawing.Rectangle GetStopLossButtonRect(System.Drawing.Rectangle bounds)
{
	Side? side = this.ToolSide;
	// The non-short-circuit & makes this test simply side == Buy, so Sell and null both use the
	// right-edge layout. Each button is a square of bounds.Height with a 2 px gap.
	if (!(side.HasValue & side == Side.Buy))
	{
		return new System.Drawing.Rectangle(bounds.Right - bounds.Height, bounds.Y - bounds.Height - 2, bounds.Height, bounds.Height);
	}
	return new System.Drawing.Rectangle(bounds.X, bounds.Y + bounds.Height + 2, bounds.Height, bounds.Height);
}
private System.Drawing.Rectangle GetTakeProfitButtonRect(System.Drawing.Rectangle bounds)
{
	Side? side = this.ToolSide;
	if (!(side.HasValue & side == Side.Buy))
	{
		return new System.Drawing.Rectangle(bounds.Right - bounds.Height, bounds.Y + bounds.Height + 2, bounds.Height, bounds.Height);
	}
	return new System.Drawing.Rectangle(bounds.X, bounds.Y - bounds.Height - 2, bounds.Height, bounds.Height);
}
}
}
