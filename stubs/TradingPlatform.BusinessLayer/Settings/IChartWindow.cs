// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One window (pane) of a chart: its drawing area, its number on the chart, and the converter
    /// between its pixels and times and prices.
    /// </summary>
    public interface IChartWindow
    {
        Rectangle ClientRectangle { get; }

        int WindowNumber { get; }

        bool IsMainWindow { get; }

        IChartWindowCoordinatesConverter CoordinatesConverter { get; }
    }
}
