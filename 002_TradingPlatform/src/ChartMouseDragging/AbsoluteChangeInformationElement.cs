/*
 * Shows the money change of a position between the drag's start and end prices. It computes a
 * buy-side value at each price for one quantity and subtracts start from end.
 */
using RectangleInformation;
using TradingPlatform.BusinessLayer;

namespace ChartMouseDragging;

class AbsoluteChangeInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.AbsoluteChangeLabel();

    public AbsoluteChangeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters)
    {
        double quantity = parameters.Quantity;
        // NaN means no order quantity was captured at mouse-down, because the renderer passes NaN
        // when it has no order parameters. The symbol's minimum lot is used instead.
        if (double.IsNaN(quantity))
            quantity = parameters.Symbol.MinLot;

        double prevValue = parameters.Symbol.CalculateValue(Side.Buy, parameters.Prices.From, quantity);
        double price = parameters.Symbol.CalculateValue(Side.Buy, parameters.Prices.To, quantity) - prevValue;
        // Without a quoting currency the plain number is formatted with the localized value
        // format.
        return parameters.Symbol.QuotingCurrency?.FormatPriceWithCurrency(price)
            ?? price.ToString(LocalizedStrings.ValueFormat());
    }
}
