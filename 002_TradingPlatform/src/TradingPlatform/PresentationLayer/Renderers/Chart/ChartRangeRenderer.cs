/*
 * Draws the date-range sticks in settings.DateRange as vertical markers on a chart window and lets
 * the user drag them with the left mouse button. DrawLine stores each stick's collapser rectangle
 * on the stick, and ProcessMouseDown and GetTooltip later hit-test against it, so hit testing uses
 * positions from the last paint. A drag runs in order: ProcessMouseDown picks the stick and its
 * cursor offset, ProcessMouseMove moves it through the abstract SetData, and ProcessMouseUp calls
 * FireOnRangeChanged and ends the drag. Subclasses supply value conversion, formatting and the
 * length and zero-bar checks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public abstract class ChartRangeRenderer : ChartBaseRenderer
{
	/// <summary>
	/// Subscription uses a compare-and-swap loop that rebuilds the combined delegate from the value
	/// it read and retries if rangeChanged was replaced in between, so concurrent add or remove
	/// calls don't lose handlers.
	/// </summary>
	public event Action<double, double> RangeChanged
	{
		add
		{
			Action<double, double> action = this.rangeChanged;
			Action<double, double> action2;
			do
			{
				action2 = action;
				Action<double, double> value2 = (Action<double, double>)System.Delegate.Combine(action2, value);
				action = System.Threading.Interlocked.CompareExchange(ref this.rangeChanged, value2, action2);
			}
			while (action != action2);
		}
		remove
		{
			Action<double, double> action = this.rangeChanged;
			Action<double, double> action2;
			do
			{
				action2 = action;
				Action<double, double> value2 = (Action<double, double>)System.Delegate.Remove(action2, value);
				action = System.Threading.Interlocked.CompareExchange(ref this.rangeChanged, value2, action2);
			}
			while (action != action2);
		}
	}

	private const int screenPickupDistance = 10;

	protected ChartBase evnorixChartBase;

	public DateRangeSettings settings;

	public string ownerName;

	public bool Hovered => hovered != -1;

	/// <summary>
	/// Index of the stick under the pointer, or of the one being dragged; -1 means none, and any
	/// other value makes Hovered true and brightens the drag band of every stick.
	/// </summary>
	private int hovered = -1;

	private System.Drawing.Font autoFont;

	private StringFormat stringFormat;

	public byte ScreenPercent = 10;

	/// <summary>
	/// Toggled by clicking a collapser; when true the rotated name labels are skipped and each
	/// collapser moves up by 88 pixels (autoNameWidth 80 plus 8).
	/// </summary>
	private bool keepHidden;

	private static Image triangleLeft;

	private static Image triangleRight;

	/// <summary>
	/// Signed pixel distance from the matched stick's screen X to the pointer, written by
	/// FindDateRange; ProcessMouseMove adds it to the pointer X so the stick keeps its grab offset
	/// instead of jumping under the cursor.
	/// </summary>
	private double diffX;

	private int clickedStick;

	private Action<double, double> rangeChanged;

	static ChartRangeRenderer()
	{
		UpdateImages(_: true);
	}

	private static void UpdateImages(bool _)
	{
		triangleRight = ThemeManager.Instance.CurrentTheme.GetBitmap(ChartResources.DateRangeRightIcon);
		triangleLeft = ThemeManager.Instance.CurrentTheme.GetBitmap(ChartResources.DateRangeLeftIcon);
	}

	/// <summary>
	/// InitializeDateRange runs only when the settings hold no sticks, and because this base
	/// constructor calls it, the override runs before the subclass constructor body. The closing
	/// ThemeChanged call replaces the Regular9F font with Regular1125F.
	/// </summary>
	public ChartRangeRenderer(ChartBase chart, DateRangeSettings settings)
		: base()
	{
		evnorixChartBase = chart;
		this.settings = settings;
		stringFormat = new StringFormat();
		stringFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft | StringFormatFlags.DirectionVertical;
		autoFont = Resources.Fonts.Regular9F;
		if (settings.DateRange.Count == 0)
		{
			InitializeDateRange();
		}
		clickedStick = -1;
		ThemeChanged(false);
	}

	public abstract void SetRange(double from, double to, CashItemPointsCoverter pc = null);

	protected abstract void FireOnRangeChanged();

	protected abstract void InitializeDateRange();

	protected abstract void SetData(int index, double data);

	protected abstract string GetFormatedData(double data);

	protected abstract System.Drawing.Font ScaleFont();

	protected abstract bool CheckPeriodLenth(CashItemPointsCoverter pc);

	protected abstract void CheckZeroBar(IChartWindow window);

	public void DrawLine(DateRangeStick stick, Graphics gr, ChartWindow window)
	{
		Rectangle clipRect = window.ClientRectangle;
		gr.SetClip(clipRect);
		Color solid = Color.FromArgb(200, settings.DataRangeMainColor);
		Color stippled = Color.FromArgb((Hovered ? 150 : 50), settings.DataRangeMainColor);
		int screenX = (int)window.PointsConverter.GetScreenX(stick.Data);
		int autoNameWidth = 80;
		// With a font height of 15 the collapser is 17 by 15 pixels starting at screenX - 8, its
		// top at clip top + 123 when names are shown or clip top + 35 when hidden.
		stick.CollapserRect = new Rectangle(screenX - autoFont.Height / 2 - 1, clipRect.Top + 35 + ((!keepHidden) ? (autoNameWidth + 8) : 0), autoFont.Height + 2, 15);
		Rectangle round = new Rectangle(stick.CollapserRect.X, clipRect.Top, stick.CollapserRect.Width, stick.CollapserRect.Bottom - clipRect.Top);
		// The line is drawn twice: once with the main pen and once as a 7-pixel translucent band
		// below the collapser, whose alpha rises from 50 to 150 while any stick is hovered.
		gr.DrawLine(settings.DataRangeMainPen, screenX, stick.CollapserRect.Bottom, screenX, clipRect.Bottom);
		gr.DrawLine(new Pen(stippled, 7f), screenX, stick.CollapserRect.Bottom, screenX, clipRect.Bottom);
		Utils.DrawRoundedRectangle(gr, round, 2, "", solid, solid, ThemeManager.Instance.CurrentTheme.PrimaryBackColor, settings.DataRangeMainPen, false, null, null, false, false);
		Utils.DrawRoundedRectangle(gr, stick.CollapserRect, 2, "", settings.DataRangeMainColor, settings.DataRangeMainColor, ThemeManager.Instance.CurrentTheme.PrimaryBackColor, settings.DataRangeMainPen, false, null, null, false, false);
		if (stick.Side == TrackSide.Left)
		{
			gr.DrawImageUnscaled(triangleLeft, screenX - triangleLeft.Width / 2, 25);
		}
		else if (stick.Side == TrackSide.Right)
		{
			gr.DrawImageUnscaled(triangleRight, screenX - triangleRight.Width / 2, 25);
		}
		Rectangle t = stick.CollapserRect;
		t.Y += 2;
		t.Height /= 2;
		gr.DrawString("[Btn]Collapse", ScaleFont(), new SolidBrush(Color.White), t, Utils.StringFormatCenterCenter);
		if (!keepHidden)
		{
			GraphicsState state = gr.Save();
			Matrix transform = new Matrix();
			// Rotating 270 degrees about the stick's top point makes the text run upward along the
			// line; the draw point below is in rotated coordinates, and restoring the saved state
			// undoes the transform.
			transform.RotateAt(270f, new PointF(screenX, clipRect.Top), MatrixOrder.Append);
			gr.Transform = transform;
			string text = (DrawName(stick) ? ownerName : "[DR]DateRange1") + stick.AdditionalText;
			gr.DrawString(text, autoFont, new SolidBrush(Color.White), new Point(screenX - autoNameWidth - autoFont.Height - 24, clipRect.Top - autoFont.Height / 2), new StringFormat());
			gr.Restore(state);
		}
		gr.ResetClip();
		string formatedData = GetFormatedData(stick.Data);
		Rectangle timeScaleRect = ((ICrosshairable)evnorixChartBase).TimeScaleRect;
		gr.SetClip(timeScaleRect);
		SizeF autoDateSize = gr.MeasureString(formatedData, autoFont);
		autoDateSize.Width += 5f;
		Rectangle dateRect = new Rectangle(screenX - (int)(autoDateSize.Width / 2f), timeScaleRect.Top, (int)autoDateSize.Width, timeScaleRect.Height);
		dateRect.Inflate(0, -1);
		// The value label is drawn only when it lies strictly inside the window's horizontal
		// bounds, so near the edges it is skipped rather than cut off.
		if (dateRect.Left > clipRect.Left && dateRect.Right < clipRect.Right)
		{
			Utils.DrawRoundedRectangle(gr, dateRect, 2, "", solid, solid, ThemeManager.Instance.CurrentTheme.PrimaryBackColor, settings.DataRangeMainPen, false, null, null, false, false);
			dateRect.Y++;
			gr.DrawString(formatedData, autoFont, new SolidBrush(Color.White), dateRect, Utils.StringFormatCenterCenter);
		}
		gr.ResetClip();
	}

	/// <summary>
	/// Only a left press in the main window counts. A press on any collapser toggles the labels and
	/// starts no drag; otherwise a stick within 10 pixels becomes the dragged one.
	/// </summary>
	public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
	{
		if (!Visible || e.Window == null || !e.Window.IsMainWindow || e.Button != NativeMouseButtons.Left)
		{
			return false;
		}
		foreach (DateRangeStick stick in settings.DateRange)
		{
			if (stick.CollapserRect.Contains(e.Location))
			{
				keepHidden = !keepHidden;
				return true;
			}
		}
		clickedStick = FindDateRange(e);
		return clickedStick != -1;
	}

	public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
	{
		if (!Visible || e.Window == null || !e.Window.IsMainWindow)
		{
			return false;
		}
		ChartWindow window = (ChartWindow)e.Window;
		hovered = ((clickedStick != -1) ? clickedStick : FindDateRange(e));
		if (clickedStick == -1 || e.Window == null)
		{
			return base.ProcessMouseMove(e);
		}
		// The old value is kept so the move can be undone when CheckPeriodLenth returns true for
		// the new position.
		double data = settings.DateRange[clickedStick].Data;
		SetData(clickedStick, window.PointsConverter.GetDataX(e.X + diffX));
		if (CheckPeriodLenth(window.PointsConverter as CashItemPointsCoverter))
		{
			SetData(clickedStick, data);
		}
		// In single-border mode both sticks are forced to the dragged stick's value after
		// CheckZeroBar has run for the window.
		if (settings.OnlyOneBorder)
		{
			CheckZeroBar(e.Window);
			settings.DateRange[1].Data = (settings.DateRange[0].Data = settings.DateRange[clickedStick].Data);
		}
		e.NeedRedraw = true;
		return base.ProcessMouseMove(e);
	}

	public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
	{
		// The range change is raised once per drag, at release, and only while visible; the drag
		// ends even when hidden.
		if (Visible && clickedStick != -1)
		{
			FireOnRangeChanged();
		}
		clickedStick = -1;
		return base.ProcessMouseUp(e);
	}

	/// <summary>
	/// Hit test by X only: the first stick within 10 pixels wins, e.g. a stick at x=100 and a
	/// pointer at 94 give diffX 6 and match. A pointer outside the client area gives -1.
	/// </summary>
	private int FindDateRange(ChartMouseNativeEventArgs a)
	{
		if (a.Window == null || !a.Window.ClientRectangle.Contains(a.Location))
		{
			return -1;
		}
		ChartWindow window = (ChartWindow)a.Window;
		for (int i = 0; i < settings.DateRange.Count; i++)
		{
			long screenX = (long)window.PointsConverter.GetScreenX(settings.DateRange[i].Data);
			diffX = screenX - a.X;
			if (System.Math.Abs(diffX) <= 10.0)
			{
				return i;
			}
		}
		return -1;
	}

	public override void ProcessMouseLeave(NativeMouseEventArgs e)
	{
		hovered = -1;
		base.ProcessMouseLeave(e);
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		if (!Visible)
		{
			return;
		}
		// A value of 0.0 on either stick marks the range as unset and nothing is drawn; indexes 0
		// and 1 must exist.
		if (settings.DateRange[0].Data == 0.0 || settings.DateRange[1].Data == 0.0)
		{
			return;
		}
		if (settings.OnlyOneBorder)
		{
			settings.DateRange[0].Side = TrackSide.Left;
			settings.DateRange[1].Side = TrackSide.Left;
			DrawLine(settings.DateRange[0], gr, window);
		}
		else
		{
			// The stick with the larger value gets the right-pointing arrow, so sides follow the
			// values whichever order the sticks are in.
			if (settings.DateRange[0].Data > settings.DateRange[1].Data)
			{
				settings.DateRange[0].Side = TrackSide.Right;
				settings.DateRange[1].Side = TrackSide.Left;
			}
			else
			{
				settings.DateRange[0].Side = TrackSide.Left;
				settings.DateRange[1].Side = TrackSide.Right;
			}
			// The hovered stick is drawn last so it paints on top when the two overlap.
			if (hovered == 0)
			{
				DrawLine(settings.DateRange[1], gr, window);
				DrawLine(settings.DateRange[0], gr, window);
			}
			else
			{
				DrawLine(settings.DateRange[0], gr, window);
				DrawLine(settings.DateRange[1], gr, window);
			}
		}
	}

	internal override string GetTooltip(ChartMouseNativeEventArgs a)
	{
		// A collapser tooltip appears only during a drag or with the pointer near a stick; the
		// FindDateRange call here also overwrites diffX, but is skipped while clickedStick is set.
		if (a.Window == null || !a.Window.IsMainWindow || !Visible || (clickedStick == -1 && FindDateRange(a) == -1))
		{
			return base.GetTooltip(a);
		}
		foreach (DateRangeStick stick in settings.DateRange)
		{
			if (stick.CollapserRect.Contains(a.Location))
			{
				return keepHidden ? loc._("[Tltp]Expand") : loc._("[Tltp]Collapse");
			}
		}
		return base.GetTooltip(a);
	}

	protected virtual bool DrawName(DateRangeStick stick)
	{
		return true;
	}

	protected void OnCallRangeChanged(double value1, double value2)
	{
		if (rangeChanged != null && Visible)
		{
			rangeChanged(value1, value2);
		}
	}

	public override void ThemeChanged(bool applyToTable)
	{
		base.ThemeChanged(applyToTable);
		autoFont = Resources.Fonts.Regular1125F;
	}
}
