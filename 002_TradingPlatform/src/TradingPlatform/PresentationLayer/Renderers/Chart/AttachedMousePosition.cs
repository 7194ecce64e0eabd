using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;
using TradingPlatform.PresentationLayer.Renderers.Chart.Infos;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The info window's position when it follows the cursor: it floats just below and right of
    /// the mouse, moved back inside the chart window where it would cross an edge.
    /// </summary>
    internal class AttachedMousePosition : ChartInfoCustom
    {
        private const int CursorOffset = 20;
        private readonly ChartWindow window;

        public AttachedMousePosition(ChartWindow window)
            : base(window)
        {
            this.window = window;
        }

        public override InfoWindowDockingType UpdateLocation(ref Rectangle bounds, InfoWindowDockingType dockingType, Rectangle dockedBounds, Rectangle windowBounds)
        {
            Rectangle client = this.window?.ClientRectangle ?? Rectangle.Empty;
            int width = windowBounds.Width > 0 ? windowBounds.Width : bounds.Width;
            int height = windowBounds.Height > 0 ? windowBounds.Height : bounds.Height;
            int x = this.CurrentMousePosition.X + CursorOffset;
            int y = this.CurrentMousePosition.Y + CursorOffset;
            if (!client.IsEmpty)
            {
                // Past the right or bottom edge the window goes to the other side of the cursor.
                if (x + width > client.Right)
                    x = this.CurrentMousePosition.X - CursorOffset - width;
                if (y + height > client.Bottom)
                    y = this.CurrentMousePosition.Y - CursorOffset - height;
                x = Math.Max(client.Left + 1, x);
                y = Math.Max(client.Top + 1, y);
            }
            bounds.Location = new Point(x, y);
            this.LastMouseMove = this.CurrentMousePosition;
            return InfoWindowDockingType.None;
        }
    }
}
