/*
 * A date-range filter popup that counts as applied when either date is set; ValueChanged is a
 * callback the owner assigns.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins;
public class TableDateFilterMenu : TableFilterMenu
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public Action ValueChanged { get; set; }

    public override bool IsFilterApplied => this.StartDate.HasValue || this.EndDate.HasValue;
}
