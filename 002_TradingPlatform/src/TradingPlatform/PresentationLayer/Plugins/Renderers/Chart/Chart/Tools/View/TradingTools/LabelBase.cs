using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools
{
    /// <summary>
    /// The plate of a local (not yet sent) order: it shows and works like a working order's plate,
    /// and its variants add their captions to it.
    /// </summary>
    internal abstract class LabelBase : OrderControl
    {
        protected LabelBase(IOrder order, ChartTradingToolsRenderer renderer, TradingToolBaseStyle baseStyle, SlTpTradingToolStyle tradingToolStyle)
            : base(order, renderer, baseStyle, tradingToolStyle)
        {
        }
    }
}
