using System.Collections.Generic;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A drawing toolbar button that opens a list of choices under it (line styles, widths):
    /// the toolbar shows GetItems, marks the selected one and passes the clicked one to Changed.
    /// </summary>
    internal interface ToolButtonWithContext
    {
        /// <summary>
        /// Set by the toolbar while the button's list is open.
        /// </summary>
        bool IsContextMenuExpanded { get; set; }

        IEnumerable<DrawingToolTypeItem> GetItems();

        bool IsSelected(DrawingToolTypeItem item);

        /// <summary>
        /// Compares two item values (0 when they are the same choice).
        /// </summary>
        int Compare(object x, object y);

        void Changed(object value);
    }
}
