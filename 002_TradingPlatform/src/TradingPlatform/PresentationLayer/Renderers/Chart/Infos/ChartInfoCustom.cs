/*
 * Moves an info window as the mouse drags it over a chart and decides whether it docks at the top,
 * docks at the bottom or floats. UpdateLocation shifts the bounds by the mouse movement since
 * LastMouseMove, then snaps or clamps them against the chart's client rectangle. The caller sets
 * the four mouse properties before each call; the method itself reassigns LastMouseMove only when
 * it undocks the window.
 */
using System;
using System.Drawing;
using System.Linq;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Infos {
    class ChartInfoCustom : 걼.걼걔 {
        #region Fields

        private Point lastMouseMove;
        private Point currentMousePosition; 
        private bool isMouseIn;
        private bool isMouseLeaveChart;
        private ChartWindow chartWindow;

        #endregion //Fields

        #region Properties

        public Point LastMouseMove { get { return this.lastMouseMove; } set { this.lastMouseMove = value; } }
        public Point CurrentMousePosition { get { return this.currentMousePosition; } set { this.currentMousePosition = value; } }
        public bool IsMouseIn { get { return this.isMouseIn; } set { this.isMouseIn = value; } }
        public bool IsMouseLeaveChart { get { return this.isMouseLeaveChart; } set { this.isMouseLeaveChart = value; } }

        #endregion //Properties

        #region Constructors

        public ChartInfoCustom(ChartWindow chartWindow) {
            this.chartWindow = chartWindow;
        }

        #endregion //Constructors

        #region Methods

        public InfoWindowDockingType UpdateLocation(ref Rectangle bounds, InfoWindowDockingType dockingType, Rectangle dockedBounds, Rectangle windowBounds) {
            var lastX = this.LastMouseMove.X;
            var deltaX = this.CurrentMousePosition.X - lastX;
            bounds.X += deltaX;

            var lastY = this.LastMouseMove.Y;
            var deltaY = this.CurrentMousePosition.Y - lastY;
            bounds.Y += deltaY;

            // The first two branches apply only when the window is at least as tall as the client
            // area. Moving down while docked at the top flips the dock to the bottom, and moving
            // up while docked at the bottom flips it to the top; neither branch snaps the window.
            if (deltaY != 0 && (dockingType == InfoWindowDockingType.Top && deltaY > 0) && windowBounds.Height >= this.chartWindow.ClientRectangle.Height)
                dockingType = InfoWindowDockingType.Bottom;
            else if (deltaY != 0 && (dockingType == InfoWindowDockingType.Bottom && deltaY < 0) && windowBounds.Height >= this.chartWindow.ClientRectangle.Height)
                dockingType = InfoWindowDockingType.Top;
            else {

                // Anything above the client top docks there, at the client's top-left corner.
                if (this.CurrentMousePosition.Y < this.chartWindow.ClientRectangle.Y || bounds.Y < this.chartWindow.ClientRectangle.Y) {
                    dockingType = InfoWindowDockingType.Top;
                    bounds.Location = this.chartWindow.ClientRectangle.Location;
                } else if (((deltaY > 0 || this.CurrentMousePosition.Y > this.chartWindow.ClientRectangle.Bottom - dockedBounds.Height) && dockingType == InfoWindowDockingType.Bottom) || (bounds.Bottom > this.chartWindow.ClientRectangle.Bottom)) {
                    // The window ends up pinned to the client's left edge, with its docked height
                    // ending at the client bottom.
                    dockingType = InfoWindowDockingType.Bottom;
                    bounds.X = this.chartWindow.ClientRectangle.X;
                    bounds.Y = this.chartWindow.ClientRectangle.Bottom - dockedBounds.Height;
                } else if (((dockingType == InfoWindowDockingType.Top && bounds.Y > this.chartWindow.ClientRectangle.Y + 2) || (!this.IsMouseIn && (this.chartWindow.ClientRectangle.Contains(this.CurrentMousePosition) && this.IsMouseLeaveChart)))) {
                    // Undocking puts the window at the mouse and syncs LastMouseMove, so the next
                    // delta starts from here.
                    dockingType = InfoWindowDockingType.None;
                    bounds.Location = this.LastMouseMove = this.CurrentMousePosition;
                } else if (dockingType == InfoWindowDockingType.Bottom && deltaY < 0) {
                    dockingType = InfoWindowDockingType.None;
                    this.LastMouseMove = this.CurrentMousePosition;
                    bounds.Location = new Point(this.LastMouseMove.X, this.LastMouseMove.Y - windowBounds.Height);
                } else if (dockingType != InfoWindowDockingType.None) {
                    bounds.X = this.chartWindow.ClientRectangle.X;
                } else {
                    // A floating window is kept 1 pixel inside the client area. For a client from
                    // 0 to 800 and a window 200 wide, a mouse at X 700 exceeds 599, so X becomes
                    // 599.
                    if (this.CurrentMousePosition.X < this.chartWindow.ClientRectangle.X + 1 || bounds.X < this.chartWindow.ClientRectangle.X + 1)
                        bounds.X = this.chartWindow.ClientRectangle.X + 1;
                    else if (this.CurrentMousePosition.X > this.chartWindow.ClientRectangle.Right - windowBounds.Width - 1)
                        bounds.X = this.chartWindow.ClientRectangle.Right - windowBounds.Width - 1;
                }
            }

            return dockingType;
        }

        #endregion //Methods
    }
}
