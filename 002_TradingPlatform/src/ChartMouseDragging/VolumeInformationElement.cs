/*
 * Sums the plain volume field of every bar in the dragged range, inclusive. The sum is formatted
 * with the chart's value formatter, not the volume-analysis formatting used by the total-volume
 * row.
 */
using RectangleInformation;
using TradingPlatform.BusinessLayer;

namespace ChartMouseDragging;

class VolumeInformationElement : BasePeriodInformationElement {
    protected override string LabelText => LocalizedStrings.VolumeLabel();

    public VolumeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters)
    {
        if (!this.TryGetBarIndexes(parameters, out var barIndexes))
        {
            // Null when the drag covers no bars.
            return null;
        }

        double volumeSum = 0;
        for (int i = barIndexes.From; i <= barIndexes.To; i++)
        {
            var barData = parameters.Series.CashItem.historicalData[i, SeekOriginHistory.Begin];
            volumeSum += barData[PriceType.Volume];
        }

        return parameters.ValueFormatter.FormatValue(volumeSum);
    }
}
