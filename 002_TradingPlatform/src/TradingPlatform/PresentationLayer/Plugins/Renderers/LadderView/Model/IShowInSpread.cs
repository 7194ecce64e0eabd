/*
 * Ladder view model contract that returns the prices of its trade objects as a collection of
 * doubles, so they can be shown within the spread.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Controller;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using Timer = TradingPlatform.BusinessLayer.Utils.Timer;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.LadderView.Model
{
    public interface IShowInSpread
    {
        ICollection<double> GetTradeObjectsPrices();
    }
}
