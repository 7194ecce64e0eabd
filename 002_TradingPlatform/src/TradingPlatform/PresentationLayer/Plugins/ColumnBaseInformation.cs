namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// A table column as the condition editor offers it: its key, value type, header and whether it
    /// is a custom column.
    /// </summary>
    public class ColumnBaseInformation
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
    }
}
