/*
 * Draws a small rounded button in the bottom-right corner of a chart window, and runs the button's
 * command through the chart's command processor when it is clicked. The command comes from the
 * virtual CreateChartCommand, which subclasses can override along with DrawState and
 * IsAllowedForCurrentChartType. Draw stores the button's bounds in tobeginRect, and the mouse
 * handlers hit-test against that field, so clicks register only after a draw. The hover flag set
 * on mouse moves picks the content color on the next draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartToBeginRenderer : ChartBaseRenderer
    {
        public Rectangle tobeginRect;
        protected bool IsHover;

        protected readonly Chart Chart;

        private IChartCommand command;

        private const int toBeginWidth = 25;
        private const int toBeginHeight = 20;

        /// <summary>
        /// Brush and colors are assigned only in ThemeChanged, which must run before DrawState uses
        /// them.
        /// </summary>
        protected SolidBrush backBrush;
        protected Color ContentColor;
        protected Color ContentColorHover;

        protected StringFormat stringFormat;

        public ChartToBeginRenderer(Chart chart)
        {
            Chart = chart;

            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            command = CreateChartCommand();
        }

        protected virtual IChartCommand CreateChartCommand()
        {
            return new MoveToBeginChartCommand(Chart);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            ContentColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            ContentColorHover = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible || !command.Visible)
            {
                return;
            }

            // advParams is cast directly, so here it is expected to be a
            // ChartRendererDrawingAdvancedParams.
            var advancedParams = (ChartRendererDrawingAdvancedParams)advParams;
            if (!IsAllowedForCurrentChartType(advancedParams.EvnorixChart))
            {
                return;
            }

            // X and Y subtract the previous rectangle's size. From the second draw on that size is
            // 25 by 20, e.g. a client right edge of 500 gives X = 472.
            tobeginRect = new Rectangle(window.ClientRectangle.Right - tobeginRect.Width - 3, window.ClientRectangle.Bottom - tobeginRect.Height - 3, toBeginWidth, toBeginHeight);
            
            // Same overlap rule as the countdown text: a bottom-docked info window reaching the
            // button's left edge lifts the button by its height.
            if (advancedParams.EvnorixChart.InfoWindowRenderer.Docked == InfoWindowDockingType.Bottom)
            {
                if (advancedParams.EvnorixChart.InfoWindowRenderer.LastBounds.Right >= tobeginRect.X)
                {
                    tobeginRect.Y -= advancedParams.EvnorixChart.InfoWindowRenderer.LastBounds.Height;
                }
            }
            
            DrawState(gr);
        }

        protected virtual void DrawState(Graphics gr)
        {
            // The previous smoothing mode is restored afterwards, so other drawing on the same
            // Graphics keeps its own setting.
            var prevSmoothing = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            var clr = IsHover ? ContentColorHover : ContentColor;

            BaseDrawHelper.FillRoundedRectangle(gr, tobeginRect, 10, char.ConvertFromUtf32(119),
                backBrush, clr,
                null,
                false, stringFormat, Fonts.ChartIconsFont12, false, false, 2);

            gr.SmoothingMode = prevSmoothing;
        }

        /// <summary>
        /// Subclasses override this to hide the button for some chart types; the base allows all of
        /// them.
        /// </summary>
        protected virtual bool IsAllowedForCurrentChartType(Chart chart)
        {
            return true;
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            // Every move requests a redraw, so the hover color changes both when the pointer
            // enters and when it leaves. True reports that the pointer is over the button.
            if (tobeginRect.Contains(e.Location))
            {
                IsHover = true;
                e.NeedRedraw = true;
                return true;
            }

            IsHover = false;
            e.NeedRedraw = true;
            return false;
        }

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (!Visible)
            {
                return false;
            }

            // A click is consumed only inside the button and only while the command is enabled.
            var result = tobeginRect.Contains(e.Location) && command.Enabled;
            if (result)
            {
                Chart.CommandProcessor.ExecuteCommand(command);
                // A new command replaces the executed one, so each click executes a separate
                // instance.
                command = CreateChartCommand();
            }

            return result;
        }
    }
}
