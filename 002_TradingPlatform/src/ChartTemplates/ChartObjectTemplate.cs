/*
 * Holds one saved template: its name, the group it is filed under and the setting items later
 * applied to a chart object. All three are set once in the constructor, and a rename builds a new
 * instance instead of changing this one.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace ChartTemplates
{
    internal class ChartObjectTemplate : IChartObjectTemplate
    {
        private string name;

        public string Name
        {
            get => name;
            private set => name = value;
        }

        private string group;

        public string Group
        {
            get => group;
            private set => group = value;
        }

        private IList<SettingItem> settings;

        public IList<SettingItem> Settings
        {
            get => settings;
            private set => settings = value;
        }

        public ChartObjectTemplate(string name, string group, IList<SettingItem> settings)
        {
            Name = name;
            Group = group;
            Settings = settings;
        }
    }
}
