/*
 * Shows the time between the drag's two ends as a span. The absolute tick difference gives the
 * same result whichever way the drag goes.
 */
using System;
using RectangleInformation;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartMouseDragging;

class BarDurationInformationElement : RectangleInformationElement {
    protected override string LabelText => LocalizedStrings.BarDurationLabel();

    public BarDurationInformationElement(RectangleInformationSettings settings) : base(settings)
    {
    }

    protected override string GetValue(RectangleInformationParams parameters) => ChartUtils.ToTimeSpanString(TimeSpan.FromTicks(Math.Abs(parameters.TimeTicks.From - parameters.TimeTicks.To)), TimeSpanFormat.All);
}
