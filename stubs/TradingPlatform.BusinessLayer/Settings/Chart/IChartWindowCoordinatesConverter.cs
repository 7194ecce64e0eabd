// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// Converts between a chart window's pixels and the times, bars and prices they show.
    /// </summary>
    public interface IChartWindowCoordinatesConverter
    {
        DateTime GetTime(double x);

        double GetBarIndex(DateTime time);

        double GetChartX(DateTime time);

        double GetChartY(double price);
    }
}
