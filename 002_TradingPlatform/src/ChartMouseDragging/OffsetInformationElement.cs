/*
 * Shows the distance in ticks between the lower and higher drag price, using the symbol's offset
 * formatting. Drag direction does not change it.
 */
using RectangleInformation;

namespace ChartMouseDragging;

class OffsetInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.OffsetLabel();

    public OffsetInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters) => parameters.Symbol.FormatOffset(parameters.Symbol.CalculateTicks(parameters.Prices.Min, parameters.Prices.Max));
}
