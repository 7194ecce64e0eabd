/*
 * Draws two zoom buttons in the chart's right padding and turns button clicks and mouse-wheel
 * turns into zoom commands sent to the command processor. Each Draw positions the buttons from the
 * current Rectangle and copies their Enabled state from two cached commands, which are only
 * queried and never executed. Mouse moves hit-test the buttons and set their Pressed flag. A later
 * left mouse down fires Click on the button under the cursor, so a move must come before a down
 * for a click to register. Wheel turns create fresh commands, chosen by the configured wheel
 * action for the modifier key currently held.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Renderer that owns the zoom-in and zoom-out buttons and routes chart mouse events to them.
    /// </summary>
    public class ChartZoomRenderer : ChartBaseRenderer
    {
        public const int BUTTONS_SIZE = 20;

        private readonly ZoomInButton _zoomInButton;
        private readonly ZoomOutButton _zoomOutButton;
        private readonly IScrollableChart _chart;
        private readonly IChartCommandProcessor _commandProcessor;
        private readonly IModifierKeys _modifierKeys;

        private Brush _zoonButtonBackBrush;
        private Brush _zoonButtonSecondaryBrush;

        /// <summary>
        /// Area set by the owner; Draw anchors both buttons to its right and bottom edges and uses
        /// its Y span for the backdrop.
        /// </summary>
        public Rectangle Rectangle;

        public int Width => 40;

        private readonly ZoomInChartCommand _zoomInChartCommand;
        private readonly ZoomOutChartCommand _zoomOutChartCommand;

        public ChartZoomRenderer(IScrollableChart chart, IChartCommandProcessor commandProcessor, IModifierKeys modifierKeys)
        {
            _zoomOutButton = new ZoomOutButton();
            _zoomOutButton.Click += OnZoomOutButtonClick;
            _zoomInButton = new ZoomInButton();
            _zoomInButton.Click += OnZoomInButtonClick;
            _chart = chart;
            _commandProcessor = commandProcessor;
            _modifierKeys = modifierKeys;

            // Runs after both buttons exist, so their themes are refreshed along with this
            // renderer's brushes.
            ThemeChanged(true);
            // Both flags are false; these instances serve only to read Enabled in Draw, and every
            // real zoom goes through a new command.
            _zoomInChartCommand = new ZoomInChartCommand(_chart, false, false);
            _zoomOutChartCommand = new ZoomOutChartCommand(_chart, false, false);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
                return;

            base.Draw(gr, window, windowsContainer, advParams);

            // Paints the strip from just right of the window's client area across the right
            // padding, over Rectangle's vertical span, so the buttons sit on a solid backdrop.
            gr.FillRectangle(_zoonButtonSecondaryBrush, new Rectangle(window.ClientRectangle.Right + 1, Rectangle.Y, window.PaddingRight - 1, Rectangle.Height));

            int space = 3;
            int posX = Rectangle.Right;

            // Buttons are laid out right to left with 3 px gaps: with Rectangle.Right = 500,
            // zoom-in starts at x = 477 and zoom-out at x = 454, both with their top edge 25 px
            // above Rectangle.Bottom.
            posX -= (BUTTONS_SIZE + space);
            // Enabled is refreshed every frame, so a disabled button draws only its faded glyph
            // with no background.
            _zoomInButton.Enabled = _zoomInChartCommand.Enabled;
            _zoomInButton.Bounds = new Rectangle(posX, Rectangle.Bottom - BUTTONS_SIZE - 5, BUTTONS_SIZE, BUTTONS_SIZE);
            _zoomInButton.Draw(gr);

            posX -= (BUTTONS_SIZE + space);

            _zoomOutButton.Enabled = _zoomOutChartCommand.Enabled;
            _zoomOutButton.Bounds = new Rectangle(posX, Rectangle.Bottom - BUTTONS_SIZE - 5, BUTTONS_SIZE, BUTTONS_SIZE);
            _zoomOutButton.Draw(gr);
        }

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (e.Button != NativeMouseButtons.Left)
                return false;

            // Each button raises Click only if the last ProcessMouseMove found the cursor inside
            // it, and at most one can be under the cursor.
            _zoomInButton.ProcessMouseDown();
            _zoomOutButton.ProcessMouseDown();

            // Returning true claims the event for this renderer.
            return _zoomInButton.Pressed || _zoomOutButton.Pressed;
        }

        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            // A double click counts as one more press, so fast repeated clicks keep zooming.
            return ProcessMouseDown(e);
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            _zoomInButton.ProcessMouseMove(e.Location);
            _zoomOutButton.ProcessMouseMove(e.Location);

            // The base handler runs only when the cursor is over neither button, because of
            // short-circuit evaluation.
            return _zoomInButton.Pressed || _zoomOutButton.Pressed || base.ProcessMouseMove(e);
        }

        public override bool ProcessMouseWheel(NativeMouseEventArgs e)
        {
            // Only no modifier, Ctrl alone or Shift alone can match, each checked against its own
            // setting; Ctrl+Shift matches none of them.
            if (Utils.ChartMouseWheelAction == ChartMouseWheelAction.Zoom && _modifierKeys.ModifierKeys == NativeModifierKeys.None ||
               (Utils.ChartMouseWheelActionCTRL == ChartMouseWheelAction.Zoom && _modifierKeys.ModifierKeys == NativeModifierKeys.Control) ||
               (Utils.ChartMouseWheelActionShift == ChartMouseWheelAction.Zoom && _modifierKeys.ModifierKeys == NativeModifierKeys.Shift))
            {
                // A standard wheel notch is 120; any positive delta zooms in, and a zero or
                // negative delta zooms out.
                if (e.Delta > 0)
                    _commandProcessor?.ExecuteCommand(new ZoomInChartCommand(_chart, false, false));
                else
                    _commandProcessor?.ExecuteCommand(new ZoomOutChartCommand(_chart, false, false));

                // The wheel event is consumed once a zoom command has been issued.
                return true;
            }

            // Same test for the ZoomToCursor setting, whose commands are built with the third flag
            // set to true.
            if (Utils.ChartMouseWheelAction == ChartMouseWheelAction.ZoomToCursor && _modifierKeys.ModifierKeys == NativeModifierKeys.None ||
                (Utils.ChartMouseWheelActionCTRL == ChartMouseWheelAction.ZoomToCursor && _modifierKeys.ModifierKeys == NativeModifierKeys.Control) ||
                (Utils.ChartMouseWheelActionShift == ChartMouseWheelAction.ZoomToCursor && _modifierKeys.ModifierKeys == NativeModifierKeys.Shift))
            {
                if (e.Delta > 0)
                    _commandProcessor?.ExecuteCommand(new ZoomInChartCommand(_chart, false, true));
                else
                    _commandProcessor?.ExecuteCommand(new ZoomOutChartCommand(_chart, false, true));

                return true;
            }

            // No wheel setting for the held modifier asks for zoom, so the event is left
            // unhandled.
            return false;
        }

        /// <summary>
        /// Builds new brushes from the current theme on every call; both brushes take the same
        /// SecondaryBackColor.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            _zoonButtonBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            _zoonButtonSecondaryBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

            _zoomInButton?.ThemeChanged();
            _zoomOutButton?.ThemeChanged();
        }

        /// <summary>
        /// Hit tests use the Bounds set by the last Draw; before the first Draw, Bounds are empty
        /// and nothing matches.
        /// </summary>
        internal override string GetTooltip(ChartMouseNativeEventArgs a)
        {
            if (!Visible)
                return null;

            if (_zoomInButton.Bounds.Contains(a.Location))
                return loc._(StringId.ZoomInDirection, null, notNull: true);
            else if (_zoomOutButton.Bounds.Contains(a.Location))
                return loc._(StringId.ZoomOutDirection, null, notNull: true);

            return null;
        }

        /// <summary>
        /// Button clicks are the only path that builds commands with the second flag set to true.
        /// </summary>
        private void OnZoomOutButtonClick()
        {
            _commandProcessor?.ExecuteCommand(new ZoomOutChartCommand(_chart, true, false));
        }

        private void OnZoomInButtonClick()
        {
            _commandProcessor?.ExecuteCommand(new ZoomInChartCommand(_chart, true, false));
        }
    }
}
