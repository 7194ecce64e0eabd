// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One choice of a selector: the text shown and the value it stands for. Two select items
    /// with equal values are the same choice. The value is comparable (an enum, a number, a text),
    /// so a selector can match and order its items by value.
    /// </summary>
    public class SelectItem
    {
        public SelectItem(string text, object value)
        {
            this.Text = text;
            this.Value = (IComparable)value;
        }

        public string Text { get; set; }

        public IComparable Value { get; set; }

        public override bool Equals(object obj) => obj is SelectItem other && Equals(this.Value, other.Value);

        public override int GetHashCode() => this.Value?.GetHashCode() ?? 0;

        public override string ToString() => this.Text ?? this.Value?.ToString();
    }
}
