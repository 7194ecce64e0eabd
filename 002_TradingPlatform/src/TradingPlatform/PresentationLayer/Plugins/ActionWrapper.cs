namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// The settings of one alert action as the alert editor passes them around.
    /// </summary>
    public class ActionWrapper
    {
        public List<SettingItem> Items { get; set; } = new List<SettingItem>();
    }
}
