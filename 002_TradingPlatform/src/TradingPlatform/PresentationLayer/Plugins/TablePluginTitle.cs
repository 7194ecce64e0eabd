namespace TradingPlatform.PresentationLayer.Plugins
{
    using TradingPlatform.PresentationLayer.Renderers.Table;
    /// <summary>
    /// The title of a table panel: the number of rows it shows, after the plugin's name.
    /// </summary>
    public class TablePluginTitle : IPluginTitle
    {
        private readonly Table table;

        public TablePluginTitle(Table table)
        {
            this.table = table;
        }

        public string Text => table == null ? string.Empty : "(" + table.GetRowsCount(TableRowType.Visible) + ")";

        public ICustomPluginTitleType Type => ICustomPluginTitleType.Add;

        public ICustomPluginTitleUpdateType UpdateType => ICustomPluginTitleUpdateType.WithSimpleFormatting;
    }
}
