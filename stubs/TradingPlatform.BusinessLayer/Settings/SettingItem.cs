// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class SettingItem
    {
        public SettingItem(string name, object value) { this.Name = name; this.Value = value; }
        public string Name { get; set; }
        public virtual object Value { get; set; }
        public string Text { get; set; }
        public int SortIndex { get; set; }
    }
}
