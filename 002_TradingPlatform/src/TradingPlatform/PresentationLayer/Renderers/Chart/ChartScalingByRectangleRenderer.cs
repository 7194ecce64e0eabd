/*
 * Lets the user zoom by dragging a rectangle while Active is set: a left press records the start
 * point, moves inside a window record the current point and request a redraw of the red outline,
 * and release passes the rectangle and start point to the chart's ZoomToRectangle and clears
 * Active. Point.Empty marks an unset point.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartScalingByRectangleRenderer : ChartBaseRenderer
{
	public bool Active;

	private Point startRect;

	private Point currRect;

	private IScrollableChart _chart;

	public ChartScalingByRectangleRenderer(IScrollableChart chart)
		: base()
	{
		_chart = chart;
	}

	public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
	{
		if (Active && !startRect.IsEmpty)
		{
			gr.DrawRectangle(Pens.Red, CurrentRect);
		}
	}

	public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
	{
		if (e.Button != NativeMouseButtons.Left)
		{
			return base.ProcessMouseDown(e);
		}
		// The start point is recorded for every left press, even when inactive or outside a
		// window.
		startRect = e.Location;
		if (Active && e.Window != null && e.Window.ClientRectangle.Contains(e.Location))
		{
			return true;
		}
		return base.ProcessMouseDown(e);
	}

	/// <summary>
	/// Built with signed width and height, e.g. start (100,50) and current (40,80) give width -60
	/// and height 30 before ChartUtils.AbsRectangle.
	/// </summary>
	private Rectangle CurrentRect
	{
		get
		{
			if (startRect.IsEmpty || currRect.IsEmpty)
			{
				return Rectangle.Empty;
			}
			return ChartUtils.AbsRectangle(new Rectangle(startRect.X, startRect.Y, currRect.X - startRect.X, currRect.Y - startRect.Y));
		}
	}

	public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
	{
		if (Active && e.Window != null && e.Window.ClientRectangle.Contains(e.Location))
		{
			currRect = e.Location;
			if (!startRect.IsEmpty)
			{
				e.NeedRedraw = true;
			}
			return true;
		}
		if (startRect == Point.Empty)
		{
			currRect = Point.Empty;
		}
		return base.ProcessMouseMove(e);
	}

	public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
	{
		Rectangle rectCoordinates = CurrentRect;
		Point start = startRect;
		// Both points are cleared before zooming, so the drag ends whatever the zoom does.
		startRect = Point.Empty;
		currRect = Point.Empty;
		if (Active && e.Window != null && e.Window.ClientRectangle.Contains(e.Location))
		{
			// A click without a real drag (width or height of 1 or less) does not zoom and leaves
			// Active set.
			if (!rectCoordinates.IsEmpty && rectCoordinates.Width > 1 && rectCoordinates.Height > 1)
			{
				_chart.ZoomToRectangle(rectCoordinates, start);
				Active = false;
			}
			return true;
		}
		return base.ProcessMouseUp(e);
	}

	public override void ProcessMouseLeave(NativeMouseEventArgs e)
	{
		base.ProcessMouseLeave(e);
		startRect = Point.Empty;
		currRect = Point.Empty;
	}

	internal override NativeCursors GetCursor(ChartMouseNativeEventArgs a)
	{
		if (Active && a.Window != null && a.Window.ClientRectangle.Contains(a.Location))
		{
			// The cross cursor appears only over the client area of one of the chart's windows.
			foreach (ChartWindow window in _chart.WindowsContainer.Windows)
			{
				if (window.ClientRectangle.Contains(a.Location))
				{
					return NativeCursors.Cross;
				}
			}
		}
		return NativeCursors.None;
	}
}
