using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The info window docked at the top of the chart window: a strip across the window with the
    /// fields of the bar under the cursor, wrapping to more rows when they do not fit.
    /// </summary>
    public class InfoWindowLastPrice : InfoWindowComponentBase
    {
        public override void Draw(Graphics gr, ChartWindow window, List<IInfoWindowMenuItem> items)
        {
            if (gr == null || window == null)
                return;
            var visible = VisibleItems(items);
            Rectangle client = window.ClientRectangle;
            var size = this.LayoutStrip(gr, window, visible, client, false);
            var bounds = this.Place(client, size);
            this.Bounds = bounds;
            using (var back = new SolidBrush(this.Hover ? this.HoverBackColor : this.BackColor))
                gr.FillRectangle(back, bounds);
            this.LayoutStrip(gr, window, visible, bounds, true);
        }

        /// <summary>
        /// The strip's place in the window: at its top left.
        /// </summary>
        protected virtual Rectangle Place(Rectangle client, Size size) =>
            new Rectangle(client.Left, client.Top, System.Math.Min(size.Width, client.Width), size.Height);
    }
}
