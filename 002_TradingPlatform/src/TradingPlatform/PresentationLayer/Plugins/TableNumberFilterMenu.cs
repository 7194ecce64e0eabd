/*
 * A numeric-range filter popup with optional MoreEqualThan and LessThan bounds; it counts as
 * applied once either bound has a value.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins;
public class TableNumberFilterMenu : TableFilterMenu
{
    public decimal? MoreEqualThan { get; set; }
    public decimal? LessThan { get; set; }
    public Action ValueChanged { get; set; }

    public override bool IsFilterApplied => this.MoreEqualThan.HasValue || this.LessThan.HasValue;
}
