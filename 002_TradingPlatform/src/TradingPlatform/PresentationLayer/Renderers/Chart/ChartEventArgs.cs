using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A change of the chart (its settings, its account), with the chart's account.
    /// </summary>
    public class ChartEventArgs : EventArgs
    {
        public Account Account { get; set; }
    }
}
