/*
 * Shows the two drag prices joined by a range separator. Start comes first, or end comes first
 * when the price interval reports a reversal.
 */
using RectangleInformation;

namespace ChartMouseDragging;

class DataRangeInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.DataRangeLabel();

    public DataRangeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters)
    {
        // Both prices use the symbol's price formatting.
        return !parameters.Prices.IsReversal
            ? parameters.Symbol.FormatPrice(parameters.Prices.From) + LocalizedStrings.RangeSeparator() + parameters.Symbol.FormatPrice(parameters.Prices.To)
            : parameters.Symbol.FormatPrice(parameters.Prices.To) + LocalizedStrings.RangeSeparator() + parameters.Symbol.FormatPrice(parameters.Prices.From);
    }
}
