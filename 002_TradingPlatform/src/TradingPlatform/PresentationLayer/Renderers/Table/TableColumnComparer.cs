namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    /// <summary>
    /// Orders columns by their display position.
    /// </summary>
    public class TableColumnComparer : IComparer<TableColumn>
    {
        public int Compare(TableColumn x, TableColumn y) => x.DisplayIndex.CompareTo(y.DisplayIndex);
    }
}
