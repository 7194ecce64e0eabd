using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A button with a drop-down mark that opens a menu of the items its factory gives.
    /// </summary>
    public class UIMenuLabel : UIButton
    {
        public Func<List<NativeMenuItem>> MenuItemsFactory { get; set; }

        protected override string GetDrawText() => base.GetDrawText() + " \u25BE";

        protected override void OnClick(ChartMouseNativeEventArgs e)
        {
            var items = this.MenuItemsFactory?.Invoke();
            if (items != null && items.Count > 0)
                this.ShowMenu(e.Chart as Chart, new NativeContextMenu(items.ToArray()));
            base.OnClick(e);
        }
    }
}
