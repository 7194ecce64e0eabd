/*
 * Base for elements that aggregate over the bars under the drag. It turns the dragged bar range
 * into historical-data indexes, which subclasses then loop over inclusively.
 */
using System;
using RectangleInformation;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartMouseDragging;

abstract class BasePeriodInformationElement : RectangleInformationElement {
    protected BasePeriodInformationElement(RectangleInformationSettings settings) : base(settings) { }

    protected bool TryGetBarIndexes(RectangleInformationParams parameters, out Interval<int> barIndexes)
    {
        barIndexes = default;
        // Only when both ends are negative is there nothing to sum. A negative Min alone is
        // clamped to 0.
        if (parameters.Bars.Min < 0 && parameters.Bars.Max < 0)
            return false;
        int startIndex = parameters.Series.GetIndex(Math.Max(0, parameters.Bars.Min), ChartCashItemSeriesGetIndexType.Exactly);

        if (startIndex < 0)
            return false;
        
        int endIndex = parameters.Series.GetIndex(parameters.Bars.Max, ChartCashItemSeriesGetIndexType.Exactly);

        // When the end bar has no exact index, the range runs to the last historical bar.
        if (endIndex == -1)
            endIndex = parameters.Series.HistoricalDataCount - 1;

        barIndexes = new(startIndex, endIndex);
        return true;
    }
}
