/*
 * Draws a horizontal scroll bar for a chart and turns mouse input on it into a value passed to
 * chart.CheckAndSeti1. ScaleKoef converts bars to pixels, CalcScrollPosition uses it with
 * window.i1 and window.im to place the thumb, and Calci1 converts a pixel X back to a bar value.
 * insideRect and statePositionRect are computed in Draw and then used by the mouse handlers for
 * hit testing, so input relies on the last paint. currentState holds 걌겠 only while the thumb is
 * being dragged.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using ScrollerState = TradingPlatform.PresentationLayer.Renderers.ScrollBar.ScrollBarStyle.ThumbState;
using ScrollerMouseState = 겅.겜;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartScrollerRenderer : ChartBaseRenderer
{
	public const int HEIGHT = 20;

	public const int SCROLL_RECT_HEIGHT = 4;

	public Rectangle Rectangle;

	public bool Enabled;

	public bool AdditionalVisability;

	public bool DisableBackground;

	protected Rectangle insideRect;

	private Rectangle statePositionRect;

	private ScrollerState state;

	private ScrollerMouseState currentState;

	private int mouseClickedX;

	private readonly IScrollableChart chart;

	private readonly IModifierKeys modifierKeys;

	private SolidBrush backBrushScroller;

	private SolidBrush normalBrushScroller;

	private SolidBrush hoverBrushScroller;

	public bool isHoverOrMoving => currentState == ScrollerMouseState.걌겠 || state == ScrollerState.Hovered;

	/// <summary>
	/// Pixels per bar across the track: an inside width of 501 with 900 series items and 50 bars on
	/// each side gives 500 / 1000 = 0.5. With no series data, or when chart.MainWindow.im exceeds
	/// that total, it is 1.0, which CalcScrollPosition treats as a full-width thumb.
	/// </summary>
	private double ScaleKoef
	{
		get
		{
			if (Series != null && Series.Count != 0 && chart.MainWindow.im <= Series.Count + chart.BarsToRight + chart.BarsToLeft)
			{
				return (insideRect.Width - 1) / (double)(Series.Count + (long)chart.BarsToRight + chart.BarsToLeft);
			}
			return 1.0;
		}
	}

	public ChartScrollerRenderer(IScrollableChart chart, IModifierKeys modifierKeys)
		: base()
	{
		this.chart = chart;
		this.modifierKeys = modifierKeys;
		Enabled = true;
		state = ScrollerState.Normal;
		AdditionalVisability = true;
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		if (!Visible || !AdditionalVisability)
		{
			return;
		}
		// insideRect is rebuilt from Rectangle on each paint: aligned to the client area's left
		// edge, lowered 9 pixels and made 10 pixels shorter; with a price scale both widths first
		// become the window width less its right padding plus one.
		insideRect = Rectangle;
		if (window.PriceScaleRenderer != null)
		{
			Rectangle.Width = (insideRect.Width = window.Rectangle.Width - window.PaddingRight + 1);
		}
		insideRect.X = window.ClientRectangle.X - 1;
		insideRect.Width -= window.ClientRectangle.X;
		insideRect.Y += 9;
		insideRect.Height -= 10;
		if (!CalcScrollPosition(window, out var right, out var left))
		{
			return;
		}
		// The thumb is widened on both sides until it is at least 8 pixels wide, e.g. left 100 and
		// right 103 become 97 and 106.
		while (right - left < 8)
		{
			right++;
			left--;
		}
		statePositionRect = new Rectangle(left, insideRect.Top + 5, right - left, 4);
		if (!DisableBackground)
		{
			gr.FillRectangle(backBrushScroller, Rectangle.X, insideRect.Y, Rectangle.Width, insideRect.Height + 1);
		}
		SmoothingMode previousMode = gr.SmoothingMode;
		gr.SmoothingMode = SmoothingMode.AntiAlias;
		if (state == ScrollerState.Hovered)
		{
			Utils.DrawRoundedRectangle(gr, statePositionRect, 3, string.Empty, hoverBrushScroller, Color.Empty, null, false, null, null, false, false, 2);
		}
		else
		{
			Utils.DrawRoundedRectangle(gr, statePositionRect, 3, string.Empty, normalBrushScroller, Color.Empty, null, false, null, null, false, false, 2);
		}
		gr.SmoothingMode = previousMode;
	}

	public override void ThemeChanged(bool applyToTable)
	{
		base.ThemeChanged(applyToTable);
		backBrushScroller = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
		normalBrushScroller = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
		hoverBrushScroller = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
	}

	public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
	{
		if (!Enabled)
		{
			return false;
		}
		bool result = false;
		if (currentState == ScrollerMouseState.걌겠)
		{
			double shift = Calci1(e.X - mouseClickedX);
			if (chart.CheckAndSeti1(shift))
			{
				e.NeedRedraw = true;
			}
		}
		ScrollerState target = ScrollerState.Normal;
		// The scroller stays hovered during a drag even if the pointer leaves the track, and a
		// redraw is requested only when the hover state changes.
		if (insideRect.Contains(e.X, e.Y) || currentState == ScrollerMouseState.걌겠)
		{
			target = ScrollerState.Hovered;
			result = true;
		}
		if (target != state)
		{
			state = target;
			e.NeedRedraw = true;
		}
		return result;
	}

	public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
	{
		if (!Enabled || e.Button != NativeMouseButtons.Left)
		{
			return false;
		}
		bool result = insideRect.Contains(e.X, e.Y);
		bool isHoveringScrollRect = IsOverScrollThumb(e.Location);
		currentState = (isHoveringScrollRect ? ScrollerMouseState.걌겠 : default);
		// Offset of the press from the thumb's right edge, so during a drag e.X minus this value
		// follows that edge rather than the pointer itself.
		mouseClickedX = e.Location.X - statePositionRect.Right;
		// A press on the track outside the thumb jumps straight to the clicked position and starts
		// no drag, so no mouse capture is requested.
		if (insideRect.Contains(e.Location) && !isHoveringScrollRect)
		{
			double shift = Calci1(e.X);
			if (chart.CheckAndSeti1(shift))
			{
				e.NeedRedraw = true;
			}
			currentState = ScrollerMouseState.걌겶;
			result = true;
		}
		if (currentState == ScrollerMouseState.걌겠)
		{
			e.NeedMouseCapture = true;
		}
		return result;
	}

	private bool IsOverScrollThumb(Point point)
	{
		return new Rectangle(statePositionRect.X, insideRect.Y, statePositionRect.Width, insideRect.Height).Contains(point);
	}

	public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
	{
		base.ProcessMouseUp(e);
		currentState = ScrollerMouseState.걌겶;
		return false;
	}

	public override void ProcessMouseLeave(NativeMouseEventArgs e)
	{
		base.ProcessMouseLeave(e);
		state = ScrollerState.Normal;
		currentState = ScrollerMouseState.걌겶;
	}

	public override bool ProcessMouseWheel(NativeMouseEventArgs e)
	{
		if (!Enabled)
		{
			return false;
		}
		// Scrolling happens only when the wheel action set for the held modifier is Scroll.
		if ((Utils.ChartMouseWheelAction == ChartMouseWheelAction.Scroll && modifierKeys.ModifierKeys == NativeModifierKeys.None) || (Utils.ChartMouseWheelActionCTRL == ChartMouseWheelAction.Scroll && modifierKeys.ModifierKeys == NativeModifierKeys.Control) || (Utils.ChartMouseWheelActionShift == ChartMouseWheelAction.Scroll && modifierKeys.ModifierKeys == NativeModifierKeys.Shift))
		{
			double shift = CalcShiftByWheel(e.Delta);
			chart.CheckAndSeti1(shift);
			return true;
		}
		return false;
	}

	protected virtual double Calci1(int x)
	{
		// Maps a pixel X to a bar value, truncating before subtracting BarsToLeft: with scale 0.5,
		// track left 0 and 50 bars to the left, x = 200 gives 400 - 50 = 350.
		return (int)((x - insideRect.Left) / ScaleKoef) - chart.BarsToLeft;
	}

	protected virtual double CalcShiftByArrow(bool leftArrowClick)
	{
		// Steps by chart.MainWindow.im / 30 with a minimum of 1, rounded by Math.Round, e.g. im 45
		// and i1 100 give 102 for the right arrow.
		double barsCount = chart.MainWindow.im / 30.0;
		if (barsCount < 1.0)
		{
			barsCount = 1.0;
		}
		return System.Math.Round(chart.MainWindow.i1 + (leftArrowClick ? (0.0 - barsCount) : barsCount));
	}

	protected virtual double CalcShiftByWheel(int delta)
	{
		if (Series == null)
		{
			return chart.MainWindow.i1;
		}
		// Integer arithmetic with the multiply before the divide: im 150 gives a step of 30, so a
		// delta of 120 adds 30, -240 subtracts 60 and 60 adds 15.
		int barsCount = System.Math.Max(1, (int)((double)chart.MainWindow.im * 20.0 / 100.0)) * delta / 120;
		return chart.MainWindow.i1 + barsCount;
	}

	protected virtual bool CalcScrollPosition(ChartWindow window, out int rightX, out int leftX)
	{
		if (Series == null)
		{
			rightX = (leftX = 0);
			return false;
		}
		double scale = ScaleKoef;
		if (scale == 1.0)
		{
			rightX = insideRect.Right;
			leftX = insideRect.Left;
		}
		else
		{
			rightX = insideRect.Left + (int)System.Math.Round((window.i1 + chart.BarsToLeft + 1) * scale) + 1;
			leftX = insideRect.Left + (int)System.Math.Round((window.i1 + chart.BarsToLeft - window.im) * scale);
			if (leftX < insideRect.Left)
			{
				leftX = insideRect.Left;
			}
		}
		return true;
	}
}
