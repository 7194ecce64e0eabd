// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A choice among Items. Its value is the chosen SelectItem; a bare value (or a select item
    /// that carries only a value) given to it becomes the item of Items with that value.
    /// </summary>
    public class SettingItemSelector : SettingItem
    {
        private List<SelectItem> items;

        public SettingItemSelector(string name, SelectItem value, List<SelectItem> items = null, int sortIndex = 0)
            : this(name, (object)value, items, sortIndex)
        {
        }

        /// <summary>
        /// A choice given by the value of the chosen item (or by the item).
        /// </summary>
        public SettingItemSelector(string name, object value, IEnumerable<SelectItem> items = null, int sortIndex = 0)
            : base(name, null, sortIndex)
        {
            this.items = items as List<SelectItem> ?? items?.ToList() ?? new List<SelectItem>();
            this.RawValue = this.CoerceValue(value);
        }

        /// <summary>
        /// A choice among texts: each text is an item whose value is the text itself.
        /// </summary>
        public SettingItemSelector(string name, string value, IEnumerable<string> items, int sortIndex = 0)
            : this(name, value, items?.Select(text => new SelectItem(text, text)), sortIndex)
        {
        }

        public override SettingItemType Type => SettingItemType.Selector;

        public List<SelectItem> Items
        {
            get => this.items;
            set
            {
                this.items = value ?? new List<SelectItem>();
                this.RawValue = this.CoerceValue(this.RawValue);
            }
        }

        protected override object CoerceValue(object value)
        {
            if (this.items == null || value == null)
                return value;
            object wanted = value is SelectItem item ? item.Value : value;
            var found = this.items.GetItemByValue(wanted);
            if (found != null)
                return found;
            return value is SelectItem ? value : new SelectItem(wanted.ToString(), wanted);
        }
    }
}
