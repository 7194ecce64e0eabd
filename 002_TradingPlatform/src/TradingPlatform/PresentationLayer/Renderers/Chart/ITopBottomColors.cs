/*
 * A settable pair of System.Drawing colors named TopColor and BottomColor.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ITopBottomColors
    {
        Color TopColor { get; set; }
        Color BottomColor { get; set; }
    }
}
