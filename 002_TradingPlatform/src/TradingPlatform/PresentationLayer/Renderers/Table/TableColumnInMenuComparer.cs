namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    /// <summary>
    /// Orders columns as the header menu lists them: by menu index, then by display position.
    /// </summary>
    public class TableColumnInMenuComparer : IComparer<TableColumn>
    {
        public int Compare(TableColumn x, TableColumn y)
        {
            int result = x.MenuIndex.CompareTo(y.MenuIndex);
            return result != 0 ? result : x.DisplayIndex.CompareTo(y.DisplayIndex);
        }
    }
}
