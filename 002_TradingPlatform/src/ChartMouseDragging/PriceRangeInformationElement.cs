/*
 * Shows the tick-rounded signed difference, end minus start, that the renderer computed, formatted
 * as a price.
 */
using RectangleInformation;

namespace ChartMouseDragging;

class PriceRangeInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.PriceRangeLabel();

    public PriceRangeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters) => parameters.Symbol.FormatPrice(parameters.PriceDelta);
}
