/*
 * Shows how many bars the drag covers, counting both end bars. For example, indexes 10 and 14 give
 * 5.
 */
using RectangleInformation;
using TradingPlatform.BusinessLayer;

namespace ChartMouseDragging;

class CountBarsInformationElement : RectangleInformationElement {
    protected override string  LabelText => LocalizedStrings.CountBarsLabel();

    public CountBarsInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters) => (parameters.Bars.Max - parameters.Bars.Min + 1).ToString();
}
