/*
 * Arrow symbol note drawn below its anchor point.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class UpArrowToolView : SymbolNoteToolView
    {
        public override string Title
        {
            get
            {
                return Strings.SymbolUpArrow;
            }
        }
        
        public UpArrowToolView(DataCacheTool dcTool)
            : base(dcTool)
        { }

        /// <summary>
        /// Centred horizontally, with its top edge a tenth of the symbol height below the anchor; a
        /// 20 px symbol starts 2 px down.
        /// </summary>
        internal override PointF GetSymbolLocation()
        {
            return new PointF
            {
                X = screenPoints[0][0] - SymbolSize.Width / 2f,
                Y = screenPoints[0][1] + SymbolSize.Height / 10f,
            };
        }
    }
}
