// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One setting of a customizable object: its name (the key it is read back by), the text shown
    /// for it, its value, where and in which order it shows, and how it relates to other settings.
    /// A change of a shown property raises PropertyChanged, so the editor bound to it follows.
    /// </summary>
    public abstract class SettingItem : BindableEntity, IXElementSerialization
    {
        private string text;
        private object value;
        private bool enabled = true;
        private bool visible = true;

        protected SettingItem(string name, object value, int sortIndex = 0)
        {
            this.Name = name;
            this.value = this.CoerceValue(value);
            this.SortIndex = sortIndex;
        }

        /// <summary>
        /// Builds the setting item that a ToXElement element describes; null for a null element
        /// or an unknown kind.
        /// </summary>
        public static IXElementSerialization DesserrializationFabric(XElement node) => SettingItemXml.Create(node);

        public event SettingItemEventHandler Updated;

        public abstract SettingItemType Type { get; }

        public string Name { get; set; }

        /// <summary>
        /// The text shown for the setting; its name until one is given.
        /// </summary>
        public string Text
        {
            get => this.text ?? this.Name;
            set => this.SetValue(ref this.text, value);
        }

        public virtual object Value
        {
            get => this.value;
            set => this.SetValue(ref this.value, this.CoerceValue(value));
        }

        /// <summary>
        /// The value as a T; for a choice, the chosen item's value (an enum from its number, other
        /// types by conversion).
        /// </summary>
        public T GetValue<T>()
        {
            object value = this.Value is SelectItem item ? item.Value : this.Value;
            if (value is T t)
                return t;
            if (value == null)
                return default(T);
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
                return (T)Enum.ToObject(type, value);
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public int SortIndex { get; set; }

        public SettingItemSeparatorGroup SeparatorGroup { get; set; }

        public ISettingsGroup VisualGroup { get; set; }

        public SettingItemRelation Relation { get; set; }

        public VisibilityMode VisibilityMode { get; set; } = VisibilityMode.Visible;

        public SettingItemApplyingType ApplyingType { get; set; } = SettingItemApplyingType.Instant;

        public bool Enabled
        {
            get => this.enabled;
            set => this.SetValue(ref this.enabled, value);
        }

        public bool Visible
        {
            get => this.visible;
            set => this.SetValue(ref this.visible, value);
        }

        public string Description { get; set; }

        /// <summary>
        /// Set when the value came from the editor (through a binding), not from code.
        /// </summary>
        public bool WasChangedManually { get; set; }

        public bool UseEnabilityToggler { get; set; }

        /// <summary>
        /// Tells the editors of this setting to show it again.
        /// </summary>
        public void Update() => this.Updated?.Invoke(this, new SettingItemEventArgs());

        /// <summary>
        /// A copy of the setting whose value shares nothing with this one: arrays (nested ones too),
        /// lists of settings and cloneable values are copied.
        /// </summary>
        public virtual SettingItem GetCopy()
        {
            var copy = (SettingItem)this.MemberwiseClone();
            copy.value = CopyValue(this.value);
            copy.Updated = null;
            copy.DetachPropertyChangedHandlers();
            return copy;
        }

        /// <summary>
        /// Turns a value given to the setting into the form it keeps (an integer setting keeps an
        /// int whatever number it is given).
        /// </summary>
        protected virtual object CoerceValue(object value) => value;

        public virtual XElement ToXElement() => SettingItemXml.Write(this);

        public virtual void FromXElement(XElement element, DeserializationInfo info) => SettingItemXml.Read(this, element, info);

        public override string ToString() => $"{this.Name}: {this.value}";

        internal object RawValue
        {
            get => this.value;
            set => this.value = value;
        }

        private static object CopyValue(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string _:
                    return value;
                case Array array when array.Rank == 1:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                        arrayCopy.SetValue(CopyValue(arrayCopy.GetValue(i)), i);
                    return arrayCopy;
                case Array array:
                    return array.Clone();
                case SettingItem item:
                    return item.GetCopy();
                case List<SettingItem> items:
                    return items.Select(i => i?.GetCopy()).ToList();
                case ICloneable cloneable:
                    return cloneable.Clone();
                default:
                    return value;
            }
        }
    }
}
