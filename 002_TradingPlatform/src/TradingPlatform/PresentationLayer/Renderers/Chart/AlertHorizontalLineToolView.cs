/*
 * Renders an alert horizontal line whose colour reflects its state, with a small rounded toggle
 * button just right of its label billet. Draw picks the line colour and lets the base class draw
 * the line and billet. It then positions the 16 px button from the first screen point and the
 * first billet rectangle. Click, hit-test, double-click and cursor handling all check that button
 * rectangle, so they use its position from the latest Draw. Clicking the button flips the alert's
 * Enabled flag instead of passing the click on, and brushes and pens are rebuilt from the current
 * theme on each theme change.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

using TradingPlatform.PresentationLayer.Plugins.Renderers;
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class AlertHorizontalLineToolView : HorizontalLineToolView
    {
        private const string ToolIconCharacter = "\ue94a";

        private SolidBrush toolIconBrush;
        private SolidBrush toolIconBrushActive;
        private SolidBrush toolIconBrushDisable;
        private SolidBrush toolIconBrushBackActive;
        private SolidBrush toolIconBrushBackNormal;
        private SolidBrush toolIconBrushBackSecondaryActive;
        private Pen toolIconEraserPen;
        private Pen toolIconEraserSecondaryPen;

        private Rectangle roundedRectangle;

        public override string Title
        {
            get
            {
                return Strings.AlertTextHorizontalLine;
            }
        }

        public override bool AllowTrackCursor
        {
            get
            {
                return false;
            }
        }

        public AlertHorizontalLineToolView(DataCacheTool tool) :
            base(tool)
        {
            floatingRightDeltaX = 30;

            // The size stays fixed at 16 x 16 and Draw only moves X and Y; until the first Draw
            // the button sits at (0, 0).
            roundedRectangle = new Rectangle(0, 0, 16, 16);

            // Builds the theme brushes and pens up front so that Draw does not meet them null.
            OnThemeChanged();
        }

        public override void Draw(Graphics gr, ChartWindow ww,
                                  ChartRendererDrawingAdvancedParams param)
        {
            AlertHorizontalLineDataCacheTool tool = (AlertHorizontalLineDataCacheTool)dataCacheTool;

            bool hovered = roundedRectangle.Contains(param.CursorPosition.X, param.CursorPosition.Y);
            
            // The line is highlighted when hovered, or when selected with the cursor still on the
            // tool, but not while the cursor is over the button itself.
            bool selected = (selection.CurrentState == SelectionState.Hovered ||
                (selection.CurrentState == SelectionState.Selected &&
                IsSelectCheck(param.CursorPosition.X, param.CursorPosition.Y, ww.ClientRectangle)))
                && !hovered;

            // The selection colour takes priority over the disabled colour. The colour is set
            // before base.Draw so the line is painted with it, and only when it actually changes.
            Color color = tool.LineColor;
            if (selected)
                color = ThemeManager.Instance.CurrentTheme.AccentTextColor;
            else if (!tool.Enabled)
                color = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            if (dataCacheTool.Color != color)
                dataCacheTool.Color = color;

            base.Draw(gr, ww, param);

            // Without a billet there is nothing to anchor the button to, so it is not drawn.
            if (billetRects.Length == 0)
                return;

            // Placed 19 px above the line: with the line at y = 200 the button spans y 181 to 197.
            // X leaves a 3 px gap after the first billet.
            roundedRectangle.Y = screenPoints[0][1] - 9 - 10;
            roundedRectangle.X = billetRects[0].Right + 3;
            // Enabled alerts use the primary back colour and disabled ones the secondary back
            // colour; the border switches pen while the cursor hovers the button.
            gr.DrawRoundedRectangle(roundedRectangle, 5, null,
                tool.Enabled ? toolIconBrushBackNormal : toolIconBrushBackSecondaryActive,
                Color.Empty, hovered ? toolIconEraserSecondaryPen : toolIconEraserPen,
                false, null, null, false, false, 2);

            Brush brush;
            if (hovered)
                brush = tool.Enabled ? toolIconBrushActive : toolIconBrushBackActive;
            else
                brush = tool.Enabled ? toolIconBrush : toolIconBrushDisable;


            // Icon glyph drawn in the button; Left + 8 is the horizontal centre of the 16 px
            // width.
            gr.DrawString(ToolIconCharacter, Plugins.Resources.Fonts.ChartIconsFont12, brush,
                roundedRectangle.Left + 8, roundedRectangle.Y + 10, Utils.StringFormatCenterCenter);
        }

        /// <summary>
        /// Left empty so no control-point handles are drawn; selection shows only through the line
        /// colour chosen in Draw.
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww,
                                              ChartRendererDrawingAdvancedParams param)
        {
            //overriden
        }

        internal override void ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            // A click on the button toggles the alert, marks the event handled and asks for a
            // redraw. It returns before the base class can act on the click.
            if (roundedRectangle.Contains(e.Location))
            {
                AlertHorizontalLineDataCacheTool tool = (AlertHorizontalLineDataCacheTool)dataCacheTool;

                tool.Enabled = !tool.Enabled;
                e.Handled = true;
                e.NeedRedraw = true;
                return;
            }
            base.ProcessMouseClick(e);
        }

        /// <summary>
        /// The button counts as part of the tool, so hovering it reports a hit.
        /// </summary>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            if (roundedRectangle.Contains(x, y))
                return true;
            return base.IsSelectCheck(x, y, screenRect);
        }

        public override bool AllowProcessDoubleClick(ChartMouseNativeEventArgs e)
        {
            // Double-clicks on the button are not passed on to the base handling.
            if (roundedRectangle.Contains(e.X, e.Y))
                return false;

            return base.AllowProcessDoubleClick(e);
        }

        internal override NativeCursors GetNativeCursor(ChartMouseNativeEventArgs e)
        {
            // No special cursor when the tool is locked, has no window or is not under the cursor,
            // nor over the button or billet; anywhere else on the tool it returns HSplit.
            if (Locked || e.Window is null || !IsSelectCheck(e.X, e.Y, e.Window.ClientRectangle))
            {
                return NativeCursors.None;
            }

            if (roundedRectangle.Contains(e.X, e.Y) || BilletIsSelectCheck(e.X, e.Y))
            {
                return NativeCursors.None;
            }

            return NativeCursors.HSplit;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // A fresh set of brushes and pens is created on each call; Draw chooses among them by
            // the Enabled flag and hover state.
            toolIconBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            toolIconBrushActive = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
            toolIconBrushDisable = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            toolIconBrushBackActive = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            toolIconBrushBackNormal = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            toolIconBrushBackSecondaryActive = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            toolIconEraserPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            toolIconEraserSecondaryPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
        }

    }
}
