/*
 * Draws a vertical number axis. GetStepValues turns the data range visible in the window into
 * evenly spaced values, and Draw puts grid and tick lines and a right-aligned label at each value
 * inside the scale. GetPreferredWidth measures the widest label for layout. Dragging on the scale
 * or using the wheel over it zooms the assigned Window along Y.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberVerticalScaleRenderer : ChartNumberScaleRenderer
{
    private ChartMouseState mouseState;

    private Point lastMouseLocation;

    public ChartWindow Window;

    public ChartNumberVerticalScaleRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
        mouseState = ChartMouseState.None;
        lastMouseLocation = Point.Empty;
    }

    double[] GetStepValues(ChartWindow window)
    {
        // dataY is the value at the client area's top edge and dataY2 the value at its bottom. The
        // range is rejected when the converter returns NaN or the listed infinite or extreme
        // values.
        double dataY = window.PointsConverter.GetDataY(window.ClientRectangle.Y);
        double dataY2 = window.PointsConverter.GetDataY(window.ClientRectangle.Bottom);
        if (dataY == double.NegativeInfinity || dataY2 == double.PositiveInfinity || double.IsNaN(dataY) || double.IsNaN(dataY2) || dataY2 == double.MaxValue || dataY == double.MinValue)
        {
            return new double[0];
        }

        int bottom = Rectangle.Y + Rectangle.Height;
        int top = Rectangle.Y;
        // One step per 25 pixels of scale height.
        double step = CalcStep(dataY, dataY2, bottom, top, 25);
        double num9 = CalcStart(step, dataY2);
        // Checked before the step is used as a divisor in the array size.
        if (step == 0.0)
        {
            return new double[0];
        }

        // The count runs from the start value to three steps past the top. Example: data 100 to
        // 110 over 250 px gives a raw step of 1, start 100, and (110 + 3 - 100) / 1 = 13 values,
        // from 100 to 112.
        double[] array = new double[(int)((dataY + 3.0 * step - num9) / step)];
        for (int i = 0; i < array.Length; i++)
        {
            // Each value is computed as start plus i times step in decimal, so no rounding error
            // accumulates across values.
            array[i] = (double)((decimal)num9 + i * (decimal)step);
        }

        return array;
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (!Visible)
        {
            return;
        }

        Rectangle rectangle = Rectangle;
        Rectangle rectangle2 = window.Rectangle;
        gr.FillRectangle(settings.scaleBackBrush, rectangle);
        // The axis line goes on the scale's right edge when docked left, otherwise on its left
        // edge.
        if (Docking == DockStyle.Left)
        {
            gr.DrawLine(settings.scaleAxisPen, rectangle.X + rectangle.Width - 1, rectangle.Y, rectangle.X + rectangle.Width - 1, rectangle.Y + rectangle2.Y + rectangle2.Height);
        }
        else
        {
            gr.DrawLine(settings.scaleAxisPen, rectangle.X, rectangle.Y, rectangle.X, rectangle.Y + rectangle2.Y + rectangle2.Height);
        }

        int num = (int)settings.PriceScaleFont.Size;
        foreach (double item in this.GetStepValues(window))
        {
            float num2 = (float)window.PointsConverter.GetScreenY(item);
            if (num2 > rectangle.Y && num2 < rectangle.Y + rectangle.Height)
            {
                DrawLines(gr, rectangle, rectangle2, num2);
            }

            if (!(num2 > rectangle.Top) || !(num2 < rectangle.Bottom))
            {
                continue;
            }

            string text = FormatValue(item);
            int num3 = (int)gr.MeasureString(text, settings.PriceScaleFont).Width;
            // Raises the text by half the font size plus one pixel; the label is skipped if that
            // top falls outside the scale.
            float num4 = num2 - num / 2 - 1f;
            if (num4 >= rectangle.Top && num4 <= rectangle.Bottom)
            {
                // Right-aligned with a 4 px margin from the scale's right edge.
                gr.DrawString(text, settings.PriceScaleFont, settings.scaleTextBrush, rectangle.X + rectangle.Width - 4 - num3, num4);
            }
        }
    }

    /// <summary>
    /// Draw passes window.Rectangle as windowClientRect. Docked left, the grid runs from the
    /// scale's right edge to 25 px past the window's right edge, and the 3 px tick points inward
    /// from that edge. Otherwise the grid runs from the window's left edge to the scale, and the
    /// tick extends 3 px into the scale.
    /// </summary>
    protected virtual void DrawLines(Graphics gr, Rectangle scaleRect, Rectangle windowClientRect, float ty)
    {
        if (Docking == DockStyle.Left)
        {
            gr.DrawLine(settings.scaleGridPen, scaleRect.X + scaleRect.Width, ty, windowClientRect.X + windowClientRect.Width + 25, ty);
            gr.DrawLine(settings.scaleAxisPen, scaleRect.X + scaleRect.Width - 3, ty, scaleRect.X + scaleRect.Width, ty);
        }
        else
        {
            gr.DrawLine(settings.scaleGridPen, windowClientRect.X, ty, scaleRect.X, ty);
            gr.DrawLine(settings.scaleAxisPen, scaleRect.X, ty, scaleRect.X + 3, ty);
        }
    }

    /// <summary>
    /// Returns the widest label plus 5 px; with no values it returns the current Size.Width.
    /// </summary>
    public int GetPreferredWidth(Graphics gr, ChartWindow window)
    {
        float num = 0f;
        double[] array = this.GetStepValues(window);
        if (array.Length == 0)
        {
            return Size.Width;
        }

        for (int index = 0; index < array.Length; index++)
        {
            num = Math.Max(num, 5f + gr.MeasureString(FormatValue(array[index]), settings.PriceScaleFont).Width);
        }

        return (int)num;
    }

    public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
    {
        if (Rectangle.Contains(e.Location) && e.Button == NativeMouseButtons.Left)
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
            // Drag distance is taken as a fraction of the height. Example: 30 px down on a 300 px
            // scale calls ZoomY(0.1).
            Window.ZoomY((e.Location.Y - lastMouseLocation.Y) / (double)Rectangle.Height);
            e.NeedRedraw = true;
        }

        lastMouseLocation = e.Location;
        return base.ProcessMouseMove(e);
    }

    public override bool ProcessMouseWheel(NativeMouseEventArgs e)
    {
        if (Window != null && Rectangle.Contains(e.Location))
        {
            // Half the wheel delta is used. Example: a delta of 120 over a 300 px scale calls
            // ZoomY(-0.2).
            Window.ZoomY(-(e.Delta / 2.0) / Rectangle.Height);
            return true;
        }

        return base.ProcessMouseWheel(e);
    }
}
