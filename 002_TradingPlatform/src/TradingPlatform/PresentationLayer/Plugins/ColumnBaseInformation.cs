namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    /// <summary>
    /// A table column as the condition editor offers it: its key, value type, header and whether it
    /// is a custom column. Columns compare by key, so a picker finds a column by its key.
    /// </summary>
    public class ColumnBaseInformation : IComparable
    {
        public ColumnBaseInformation(string name, TableBaseType type, string headerText, bool isCustom)
        {
            Name = name;
            Type = type;
            HeaderText = headerText;
            IsCustom = isCustom;
        }

        public string Name { get; }

        public TableBaseType Type { get; }

        public string HeaderText { get; }

        public bool IsCustom { get; }

        /// <summary>
        /// A custom column works its values out from an indicator, so its conditions can take an
        /// offset (TableRow.GetCellValue passes it only to custom columns).
        /// </summary>
        public bool IsIndicatorColumn => IsCustom;

        public int CompareTo(object obj) => obj is ColumnBaseInformation other ? string.CompareOrdinal(Name, other.Name) : 1;
    }
}
