/*
 * Contract for a plugin that accepts an indicator, given its info and a list of setting items.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IIndicatorSupportedPlugin
    {
        void AddIndicator(IndicatorInfo info, IList<SettingItem> settings);
    }
}
