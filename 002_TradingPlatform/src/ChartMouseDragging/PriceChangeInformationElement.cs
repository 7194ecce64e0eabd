/*
 * Shows the percentage change from start price to end price, rounded to two decimals and formatted
 * in the current culture. For example, 100 to 103 gives 3, and 100 to 97.5 gives -2.5.
 */
using System;
using System.Globalization;
using RectangleInformation;

namespace ChartMouseDragging;

class PriceChangeInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.PriceChangeLabel();

    public PriceChangeInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters) => Math.Round((parameters.Prices.To - parameters.Prices.From) * 100 / parameters.Prices.From, 2).ToString(CultureInfo.CurrentCulture);
}
