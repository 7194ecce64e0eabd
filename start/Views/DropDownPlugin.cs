using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The list a drop-down field or an add button opens: one button per item it is given; a click
    /// runs the item's action (the field selects it) and closes the list.
    /// </summary>
    internal sealed class DropDownPlugin : PagePlugin
    {
        public override Size DefaultSize => new Size(260, 320);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            List<ComboItem> items = Find<List<ComboItem>>(args) ?? new List<ComboItem>();
            for (int i = 0; i < items.Count; i++)
            {
                ComboItem item = items[i];
                this.AddButton("item" + i, item.Title, () =>
                {
                    this.Window.Close(PluginClosingContext.User);
                    item.Action?.Invoke();
                });
                this.Page.UpdateHtml("item" + i, HtmlAction.SetDisabled, (!item.Enabled).ToString());
            }
        }
    }
}
