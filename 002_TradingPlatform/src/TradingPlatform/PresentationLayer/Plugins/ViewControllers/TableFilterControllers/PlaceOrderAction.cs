namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.Table;
    /// <summary>
    /// The settings that a new PlaceOrderAction action of a table alert starts with.
    /// </summary>
    public static class PlaceOrderAction
    {
        public static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> settings = ActionBase.DefaultSettings;
                settings.Add(new SettingItemInteger(loc._("Type code"), (int)TableAlertActionCodes.PlaceOrderAction, 0));
                return settings;
            }
        }
    }
}
