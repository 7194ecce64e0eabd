// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// An object whose options are read and written as a list of settings.
    /// </summary>
    public interface ICustomizable
    {
        IList<SettingItem> Settings { get; set; }
    }
}
