/*
 * Counts trades over the dragged bars, inclusive. For each bar it prefers the volume-analysis
 * total and falls back to the bar's trades field when that total is missing.
 */
using System.Globalization;
using RectangleInformation;
using TradingPlatform.BusinessLayer;

namespace ChartMouseDragging;

class TradesInformationElement : BasePeriodInformationElement {
    protected override string LabelText => LocalizedStrings.TradesLabel();

    public TradesInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters)
    {
        if (!this.TryGetBarIndexes(parameters, out var barIndexes))
        {
            return null;
        }

        int tradesSum = 0;
        for (int i = barIndexes.From; i <= barIndexes.To; i++)
        {
            var barData = parameters.Series.CashItem.historicalData[i, SeekOriginHistory.Begin];
            // The fallback is cast to int, dropping any fraction. The sum is printed with
            // invariant culture.
            tradesSum += barData.VolumeAnalysisData?.Total?.Trades ?? (int)barData[PriceType.Trades];
        }

        return tradesSum.ToString(CultureInfo.InvariantCulture);
    }
}
