namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    /// <summary>
    /// Collects columns that became visible, so the table fills their cells on its next update.
    /// </summary>
    public class TableMonitoringNewColumns
    {
        private readonly List<int> newColumns = new List<int>();

        public bool Active = true;

        public bool HasNewColumns
        {
            get
            {
                lock (newColumns)
                    return newColumns.Count > 0;
            }
        }

        public void AddNewColumn(int columnIndex)
        {
            lock (newColumns)
            {
                if (!newColumns.Contains(columnIndex))
                    newColumns.Add(columnIndex);
            }
        }

        /// <summary>
        /// The columns added since the last call; the list is emptied.
        /// </summary>
        public int[] GetNewColumns()
        {
            lock (newColumns)
            {
                var result = newColumns.ToArray();
                newColumns.Clear();
                return result;
            }
        }
    }
}
