/*
 * Plain data holders for an export: ExporterData collects column descriptions and rows, and
 * callers fill the public fields directly. The only logic maps a table column's sort rule to an
 * export value type.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Exporting {
    public class ExporterCell {
        #region Fields

        public string FormattedValue;
        public object Value;

        #endregion
    }

    public class ExporterColumn {
        #region Fields

        public string Header;
        public bool Visible;
        public ColumnValueType ColumnValueType;

        #endregion

        #region Static methods

        /// <summary>
        /// Text maps to StringType and Date to DateTime. Every other sort rule falls through to
        /// NumericType, including any value added to the enum later.
        /// </summary>
        public static ColumnValueType ConvertTableToCellValueType(AdvancedDataGridViewTextBoxColumnSortRule tableComparingType) {
            switch (tableComparingType) {
                case AdvancedDataGridViewTextBoxColumnSortRule.Text: return ColumnValueType.StringType;
                case AdvancedDataGridViewTextBoxColumnSortRule.Date: return ColumnValueType.DateTime;
                default: return ColumnValueType.NumericType;
            }
        }

        #endregion
    }

    public class ExporterData {
        #region Fields

        public List<ExporterColumn> Columns;
        public List<ExporterRow> Rows;
        public string PanelName;

        #endregion

        #region Constructors

        /// <summary>
        /// Both lists start empty rather than null, so callers can add columns and rows at once.
        /// PanelName stays null until assigned.
        /// </summary>
        public ExporterData() {
            this.Columns = new List<ExporterColumn>();
            this.Rows = new List<ExporterRow>();
        }

        #endregion
    }
}
