using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Drop-down of a drawing (the POC line's field and range): a menu label that takes the
    /// drawing's mouse events and theme under its own names.
    /// </summary>
    public class Menu : UIMenuLabel
    {
        public Func<List<NativeMenuItem>> GetNativeMenuItemsHandler
        {
            get => this.MenuItemsFactory;
            set => this.MenuItemsFactory = value;
        }

        public void HandleMouseMove(ChartMouseNativeEventArgs e) => this.ProcessMouseMove(e);

        public void HandleMouseDown(ChartMouseNativeEventArgs e) => this.ProcessMouseDown(e);

        public void HandleMouseClick(ChartMouseNativeEventArgs e) => this.ProcessMouseClick(e);

        public void UpdateTheme() => this.ApplyTheme();
    }
}
