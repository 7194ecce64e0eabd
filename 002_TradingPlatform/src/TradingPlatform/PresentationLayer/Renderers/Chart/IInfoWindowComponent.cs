using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A way of showing the info window's fields for one bar (a strip docked at the top or bottom
    /// of the chart, or a floating table).
    /// </summary>
    public interface IInfoWindowComponent
    {
        /// <summary>
        /// Where the component was last drawn; its location is kept for the floating table.
        /// </summary>
        Rectangle Bounds { get; set; }

        bool Hover { get; set; }

        /// <summary>
        /// The bar whose values are shown.
        /// </summary>
        int BarIndex { get; set; }

        void Draw(Graphics gr, ChartWindow window, List<IInfoWindowMenuItem> items);
    }
}
