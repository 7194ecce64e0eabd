/*
 * Common state for a table column's filter popup: position, column, tag, button flags and a clear
 * callback. Subclasses decide when a filter counts as applied.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins;
public abstract class TableFilterMenu
{
    public TableFilterMenu()
    {
        // The manager flag starts off, while the cancel button starts on.
        this.AllowFiltrerManager = false;
    }

    public bool AllowCancelFilteringButton { get; set; } = true;
    public bool AllowFiltrerManager { get; set; }
    public Point Position { get; set; }
    public object Tag { get; set; }
    public virtual bool IsFilterApplied => false;
    public string ColumnName { get; set; }

    public System.Action ClearRequested;
}
