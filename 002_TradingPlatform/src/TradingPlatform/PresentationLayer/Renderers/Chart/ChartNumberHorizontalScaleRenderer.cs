/*
 * Draws a horizontal number axis. It fills the scale area, picks evenly spaced values between the
 * data X at the window's left edge and 50 px short of its right edge, and writes non-overlapping
 * labels with optional grid lines. GetStepPoints supplies the values and GetPointX maps them to
 * pixels; subclasses can override both. Dragging on the scale or turning the wheel over it zooms
 * the assigned Window along X. The press hit test uses the clip area stored by Draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberHorizontalScaleRenderer : ChartNumberScaleRenderer
{
    public bool drawScaleForVisibleLabelsOnly;

    public bool forceDrawingOfLabels;

    public ChartWindow Window;

    private ChartMouseState mouseState;

    private Point lastMouseLocation;

    private Rectangle clipRectangle;

    public override bool FindMinMax(out double min, out double max, ChartWindow window)
    {
        min = window.PointsConverter.GetDataX(window.Rectangle.Left);
        max = window.PointsConverter.GetDataX(window.Rectangle.Right - 50);
        return true;
    }

    protected virtual List<double> GetStepPoints(double minV, double maxV, int width = 20)
    {
        int right = Rectangle.X + Rectangle.Width;
        int left = Rectangle.X;
        // The width argument is replaced by the wider of the first and last labels, and one step
        // is sized to cover 3.5 such widths in pixels.
        width = Math.Max(TextRenderer.MeasureText(FormatValue(minV), settings.PriceScaleFont).Width, TextRenderer.MeasureText(FormatValue(maxV), settings.PriceScaleFont).Width);
        double num = CalcStep(maxV, minV, right, left, (int)(width * 3.5));
        // CalcStart rounds minV to the nearest multiple of the step, so the first value may fall
        // below minV. Example: minV 12.3, maxV 47 and step 5 give 10, 15, ... 60, and Draw skips
        // points outside the scale.
        double num2 = CalcStart(num, minV);
        List<double> list = new List<double>();
        // Counting in decimal keeps repeated additions of steps like 0.1 from drifting. The loop
        // runs up to three steps past maxV.
        for (decimal num3 = (decimal)num2; num3 <= (decimal)(maxV + 3.0 * num); num3 += (decimal)num)
        {
            list.Add((double)num3);
        }

        return list;
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (!Visible)
        {
            return;
        }

        Rectangle rectangle = Rectangle;
        Rectangle clientRectangle = window.ClientRectangle;
        gr.FillRectangle(settings.scaleBackBrush, rectangle);
        gr.DrawLine(settings.scaleAxisPen, clientRectangle.X - window.PaddingLeft, rectangle.Y, clientRectangle.Right, rectangle.Y);
        // An empty series draws only the background and axis line; a null series still gets
        // labels.
        if (Series != null && Series.Count == 0)
        {
            return;
        }

        if (!FindMinMax(out var min, out var max, window))
        {
            return;
        }

        clipRectangle = Rectangle;
        gr.SetClip(clipRectangle);
        try
        {
            int num = 0;
            double num2 = 0.0;
            foreach (double item in GetStepPoints(min, max))
            {
                num++;
                double pointX = GetPointX(window, min, max, item);
                if (pointX <= rectangle.Left || pointX >= rectangle.Right)
                {
                    continue;
                }

                bool flag = false;
                string text = FormatValue(item, AxisTypes.AxisX);
                float width = gr.MeasureString(text, settings.PriceScaleFont).Width;
                double num3 = pointX - (double)width / 2.0;
                // A label is drawn only if its left edge lies past the previous label's stop, it
                // starts no further left than the client area minus padding, and it ends at most
                // one label width past the client's right edge. forceDrawingOfLabels skips the
                // bounds check but not the overlap check.
                if (num2 < num3 && ((num3 >= clientRectangle.Left - window.PaddingLeft && num3 + (double)width <= (double)(clientRectangle.Right + width)) || forceDrawingOfLabels))
                {
                    gr.DrawString(text, settings.PriceScaleFont, settings.scaleTextBrush, (float)num3, rectangle.Y + 4);
                    // The next label must start after this label's centre plus a full width, which
                    // leaves at least half a label width of gap.
                    num2 = pointX + (double)width;
                    flag = true;
                }

                // With drawScaleForVisibleLabelsOnly set, grid and tick lines appear only at
                // labelled points; otherwise they appear at every point inside the scale.
                if ((drawScaleForVisibleLabelsOnly && flag) || !drawScaleForVisibleLabelsOnly)
                {
                    if (settings.ScaleGridVisibility)
                    {
                        gr.DrawLine(settings.scaleGridPen, (float)pointX, clientRectangle.Y, (float)pointX, clientRectangle.Y + clientRectangle.Height);
                    }

                    gr.DrawLine(settings.scaleAxisPen, (float)pointX, rectangle.Y, (float)pointX, rectangle.Y + 3f);
                }
            }
        }
        catch (Exception e)
        {
            Core.Instance.Loggers.Log(e);
        }

        // Still runs after a failure, because any exception in the loop is logged and swallowed.
        gr.ResetClip();
    }

    protected virtual double GetPointX(ChartWindow window, double minV, double maxV, double x)
    {
        return window.PointsConverter.GetScreenX(x);
    }

    public ChartNumberHorizontalScaleRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
        mouseState = ChartMouseState.None;
        lastMouseLocation = Point.Empty;
    }

    public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {
        // The hit area takes X and width from the clip rectangle of the last Draw, and Y and
        // height from the current Rectangle. A left press inside it starts a drag and consumes the
        // event.
        if (new Rectangle(clipRectangle.X, Rectangle.Y, clipRectangle.Width, Rectangle.Height).Contains(e.Location) && e.Button == NativeMouseButtons.Left)
        {
            mouseState = ChartMouseState.Moving;
            return true;
        }

        mouseState = ChartMouseState.None;
        return base.ProcessMouseDown(e);
    }

    public override bool ProcessMouseUp(ChartMouseNativeEventArgs e)
    {
        mouseState = ChartMouseState.None;
        return base.ProcessMouseUp(e);
    }

    public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
    {
        if (Window != null && mouseState == ChartMouseState.Moving && Rectangle.Contains(e.Location))
        {
            // lastMouseLocation is updated on every move, so each call zooms by the distance since
            // the previous event. Example: a 50 px drag to the right on a 500 px scale calls
            // ZoomX(-0.1).
            Window.ZoomX(-(double)(e.Location.X - lastMouseLocation.X) / Rectangle.Width);
            e.NeedRedraw = true;
        }

        lastMouseLocation = e.Location;
        return base.ProcessMouseMove(e);
    }

    public override bool ProcessMouseWheel(NativeMouseEventArgs e)
    {
        if (Window != null && Rectangle.Contains(e.Location))
        {
            // Uses the Window field, not the window passed to Draw. Example: a wheel delta of 120
            // over a 600 px scale calls ZoomX(-0.2).
            Window.ZoomX(-e.Delta / (double)Rectangle.Width);
            return true;
        }

        return base.ProcessMouseWheel(e);
    }
}
