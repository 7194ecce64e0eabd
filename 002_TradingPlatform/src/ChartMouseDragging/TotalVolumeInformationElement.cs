/*
 * Sums the total-volume field of every historical bar between the resolved indexes, inclusive, and
 * formats the sum with volume-analysis total-volume formatting.
 */
using RectangleInformation;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartMouseDragging;

class TotalVolumeInformationElement : BasePeriodInformationElement {
    protected override string LabelText => LocalizedStrings.TotalVolumeLabel();

    public TotalVolumeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters)
    {
        if (!this.TryGetBarIndexes(parameters, out var barIndexes))
        {
            // When no bars lie under the drag, null is returned instead of a value.
            return null;
        }

        double totalVolume = 0;
        for (int i = barIndexes.From; i <= barIndexes.To; i++)
        {
            // Indexes count from the beginning of history, which matches the indexes from
            // TryGetBarIndexes.
            var barData = parameters.Series.CashItem.historicalData[i, SeekOriginHistory.Begin];
            totalVolume += barData[PriceType.TotalVolume];
        }
        return VolumeAnalysisUtils.GetValueString(totalVolume, VolumeAnalysisField.TotalVolume, parameters.Symbol, parameters.ValueFormatter);
    }
}
