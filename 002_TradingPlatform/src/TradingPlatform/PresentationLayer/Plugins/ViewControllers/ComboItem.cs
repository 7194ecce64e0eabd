/*
 * Holds one selectable entry for the drop-down and combo controllers: a display title, a
 * comparable value, Enabled and Selected flags, an optional action and a free Tag. Equality and
 * hashing use Value alone, so two items with different titles but equal values are equal.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class ComboItem : IEquatable<ComboItem>
    {
        private string title;
        private IComparable itemValue;
        private bool enabled;
        private bool selected;
        private Action action;
        public object Tag;

        public string Title
        {
            get => title;
            set => title = value;
        }

        public IComparable Value
        {
            get => itemValue;
            set => itemValue = value;
        }

        public bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public bool Selected
        {
            get => selected;
            // Only code in the same assembly can set this; DropDownViewController's SelectedItem
            // setter keeps it in step with the selection.
            internal set => selected = value;
        }

        public Action Action
        {
            get => action;
            set => action = value;
        }

        public ComboItem(string title, IComparable value = null)
        {
            Title = title;
            // A null value falls back to the title, so new ComboItem("Day") has Value "Day"; when
            // both are null, Value stays null and GetHashCode returns 0.
            Value = value ?? title;
            Enabled = true;
        }

        public bool Equals(ComboItem other)
        {
            if (other == null)
                return false;
            return object.ReferenceEquals(this, other) ? true : object.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (object.ReferenceEquals(this, obj))
                return true;
            // Requires the same runtime type before comparing values; the typed Equals(ComboItem)
            // overload skips this type check.
            return !(obj.GetType() != GetType()) && Equals((ComboItem)obj);
        }

        public override int GetHashCode() => Value == null ? 0 : Value.GetHashCode();
    }
}
