/*
 * Twelve kinds of chart model data, from Range to CustomSession, numbered 0 through 11 in
 * declaration order.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;

    public enum ModelDataType
    {
        Range, Style, Symbol, Account, HistoryType, ShowAllSession, ShowEmptyBars, LastDate, Aggregation, TimeZone, CustomTickSize, CustomSession
    }
}
