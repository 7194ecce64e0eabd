/*
 * A text rectangle used as a button: its edge filter takes every edge, and CalculateWidth ignores
 * the graphics and always returns 17.
 */
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    public class ButtonController : TextRectangleController
    {
        public ButtonController()
        {
            EdgeFilter = RectangleEdgeFilter.All;
        }

        protected override int CalculateWidth(System.Drawing.Graphics gr)
        {
            return 17;
        }
    }
}
