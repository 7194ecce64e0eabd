// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A customizable object that puts its settings into visual groups before they are shown.
    /// </summary>
    public interface ICustomizableVisualGroups
    {
        void ProcessSettingsVisualGroups(IList<SettingItem> settings);
    }
}
