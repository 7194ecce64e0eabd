/*
 * Arrow symbol note drawn above its anchor point.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class DownArrowToolView : SymbolNoteToolView
    {
        public override string Title
        {
            get
            {
                return Strings.SymbolDownArrow;
            }
        }
        
        public DownArrowToolView(DataCacheTool dcTool)
            : base(dcTool)
        { }

        /// <summary>
        /// Centred horizontally, with its bottom edge on the anchor, so the arrow sits just above
        /// the point.
        /// </summary>
        internal override PointF GetSymbolLocation()
        {
            return new PointF
            {
                X = screenPoints[0][0] - SymbolSize.Width / 2f,
                Y = screenPoints[0][1] - SymbolSize.Height,
            };
        }
    }
}
