/*
 * A filter popup that lists string items to check and holds free filter text. Each item raises an
 * event when its visibility is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.PresentationLayer.Plugins;

public class TableStringFilterMenu : TableFilterMenu
{
    public List<TableStringFilterMenuItem> Items { get; set; }
    public string FilterString { get; set; }

    public Action<TableStringFilterMenuItem> ItemCheckedChanged { get; set; }

    public Action<string> FilterStringChanged { get; set; }

    /// <summary>
    /// Only checked items count, so text in FilterString alone leaves this false.
    /// </summary>
    public override bool IsFilterApplied => this.Items.Any(a => a.IsChecked);
}

public class TableStringFilterMenuItem
{
    public string Key { get; set; }
    public string ToolTipText { get; set; }
    public bool IsChecked { get; set; }
    public object Tag { get; set; }

    private bool visible = true;
    public bool Visible
    {
        get => this.visible;
        // The event fires on every assignment, even when the value is unchanged.
        set { this.visible = value; this.VisibleChanged?.Invoke(); }
    }

    public event System.Action VisibleChanged;
}
