// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// Saved settings of a chart object (a drawing or an indicator) under a name, in a group.
    /// </summary>
    public interface IChartObjectTemplate
    {
        string Name { get; }

        string Group { get; }

        IList<SettingItem> Settings { get; }
    }
}
