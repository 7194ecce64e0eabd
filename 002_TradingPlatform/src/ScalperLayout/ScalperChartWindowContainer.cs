/*
 * Lays out and paints a chart container with a number-based horizontal scale. LayoutWindows
 * reserves a 45-pixel band at the bottom for the zoom box, scroller and scale, and gives the
 * remaining height to the chart windows. Draw paints splitter-coloured strips over the left
 * padding of non-main windows and a closing line at the bottom.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using ThemeManager = TradingPlatform.PresentationLayer.Renderers.ThemeManager;

namespace ScalperLayout
{
    internal sealed class ScalperChartWindowContainer : SeriesChartWindowContainer
    {
        public ChartNumberHorizontalScaleRenderer HorizontalScaleRenderer;

        /// <summary>
        /// Does nothing until HorizontalScaleRenderer has been assigned, so it must be set before
        /// layout has any effect.
        /// </summary>
        public override void LayoutWindows()
        {
            if (HorizontalScaleRenderer == null)
                return;

            var aMainWindowPaddingLeft = mainWindow.PaddingLeft;
            var aScrollerHeight = 45;

            // The scroller is a 20-pixel strip along the bottom edge. It is one pixel wider than
            // the container.
            scrollerRenderer.Rectangle.X = 0;
            scrollerRenderer.Rectangle.Width = Rectangle.Width + 1;
            scrollerRenderer.Rectangle.Y = Rectangle.Height - 20;
            scrollerRenderer.Rectangle.Height = 20;

            zoomRenderer.Rectangle.X = 1;
            zoomRenderer.Rectangle.Y = Rectangle.Height - aScrollerHeight;
            zoomRenderer.Rectangle.Width = aMainWindowPaddingLeft;
            zoomRenderer.Rectangle.Height = aScrollerHeight;
            zoomRenderer.Visible = true;

            var horResolverRect = HorizontalScaleRenderer.Rectangle;

            var horResolverHeight = 20;

            // The scale starts just right of the main window's left padding, so it lines up with
            // the plot area above it.
            horResolverRect.X = mainWindow.PaddingLeft + 1;

            // Example with a height of 300. With the scroller shown, Y = 300 - 10 - 20 - 2 = 268,
            // so the 22-pixel scale ends at 290, in the scroller's upper half. Otherwise Y is 280.
            if (scrollerRenderer.Visible && scrollerRenderer.AdditionalVisability)
                horResolverRect.Y = Rectangle.Height - scrollerRenderer.Rectangle.Height / 2 - horResolverHeight - 2;
            else
                horResolverRect.Y = Rectangle.Height - horResolverHeight;

            horResolverRect.Height = horResolverHeight + 2;
            horResolverRect.Width = Rectangle.Width - mainWindow.PaddingLeft - 1;
            HorizontalScaleRenderer.Rectangle = horResolverRect;

            // Chart windows share the height left above the 45-pixel bottom band.
            ResizeWindows(Rectangle.Height - aScrollerHeight);
        }

        public override void Draw(Graphics gr, object advParams = null)
        {
            base.Draw(gr, advParams);

            // A failure in one window is logged and the loop moves on to the next window.
            for (var i = 0; i < Windows.Count; i++)
                try
                {
                    Windows[i].GetWindowHeaderRectangle(out var aHeaderRect, out var aHeaderRect1, out var bodyRect);

                    bodyRect.X = 0;
                    bodyRect.Width = Windows[i].PaddingLeft;

                    if (!Windows[i].IsMainWindow)
                        gr.FillRectangle(splitterBrush, bodyRect);
                }
                catch (Exception aError)
                {
                    Core.Instance.Loggers.Log(aError);
                }

            gr.DrawLine(new Pen(splitterBrush.Color), 0, Rectangle.Height - 1, Rectangle.Width - 1, Rectangle.Height - 1);
        }
    }
}
