// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A (possibly nested) section of the settings screen: its title, its place among its
    /// siblings, its parent, and up to two actions shown in its header.
    /// </summary>
    public class SettingItemVisualGroup : ISettingsGroup
    {
        public SettingItemVisualGroup(string name, int sortIndex = 0, ISettingsGroup parent = null)
        {
            this.Name = name;
            this.SortIndex = sortIndex;
            this.Parent = parent;
        }

        public string Name { get; }

        public int SortIndex { get; }

        public ISettingsGroup Parent { get; }

        public object FirstActionInfo { get; set; }

        public object SecondActionInfo { get; set; }

        public SettingsGroupCollapseBehaviour CollapseBehaviour { get; set; }
    }
}
