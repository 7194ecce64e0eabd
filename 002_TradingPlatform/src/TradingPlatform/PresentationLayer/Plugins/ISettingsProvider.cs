/*
 * Settings store that reads and writes single values by key. For each template type and group name
 * it keeps default setting lists and named templates. CreateTemplate and RemoveTemplate return a
 * bool, and GetTemplates lists groups of setting items.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISettingsProvider
    {
        object GetSettingValue(string settingKey);

        void SetSettingValue(string settingKey, object value);

        void SetSettingsAsDefault(TemplateType templateType, string groupName, IList<SettingItem> defaultSetting);

        IList<SettingItem> GetDefaultSettings(TemplateType templateType, string groupName);

        bool CreateTemplate(TemplateType templateType, string groupName, string fileName, IList<SettingItem> settingItems);

        bool RemoveTemplate(TemplateType templateType, string groupName, string fileName);

        IList<SettingItemGroup> GetTemplates(TemplateType templateType, string groupName);
    }
}
