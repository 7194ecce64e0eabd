/*
 * Alert action that paints a table row or chosen cells with a back and fore color in Run, and
 * takes the paint off again in AntiRun. Both methods use the same test to choose between the whole
 * row and single cells. When no row object is attached, they work on the item's own per-cell color
 * stores instead. Colors, column list and whole-row flag are saved through Settings as ARGB
 * integers and a comma-joined index string, and two static default sets seed the cell and row
 * variants.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Implementation of Filling action when Alert is met.
    /// </summary>
    public class FillAction : TableAlertAction
    {
        #region Nested delegates

        public delegate void FillHandler(TableItem item, Color color, int columnIndex);

        #endregion
        #region Fields

        /// <summary>
        /// Construction defaults; a settings load replaces the back color and, when present, the
        /// fore color.
        /// </summary>
        private Color backColor = Color.Yellow;
        private Color foreColor = Color.Black;

        /// <summary>
        /// Whether we coloring entire table row
        /// </summary>
        private bool fillAllColumns;
        /// <summary>
        /// Zero-based cell positions to paint; Run skips indices at or past the cell count.
        /// </summary>
        private List<int> columnIndex = new List<int>();

        #endregion

        /// <summary>
        /// The single-argument constructor yields the whole-row variant, which also makes
        /// ActionCode report ColoringRow.
        /// </summary>
        public FillAction(AlertBase alert) : base(alert)
        {
            this.fillAllColumns = true;
        }

        public FillAction(AlertBase alert, bool fillAllColumns) : base(alert)
        {
            this.fillAllColumns = fillAllColumns;
        }

        #region Parameters

        public Color BackColor
        {
            get => this.backColor;
            set => this.backColor = value;
        }

        public Color ForeColor
        {
            get => this.foreColor;
            set => this.foreColor = value;
        }

        [Browsable(false)]
        public List<int> ColumnIndex
        {
            get => this.columnIndex;
            set => this.columnIndex = value;
        }
        #endregion

        #region Overrides

        protected override TableAlertActionCodes ActionCode
        { get => this.fillAllColumns ? TableAlertActionCodes.ColoringRow : TableAlertActionCodes.ColoringCellAction; }

        public override void Run(object sender)
        {
            var tableItem = sender as TableItem;
            if (tableItem != null)
            {
                if (tableItem.QuickTableRow != null)
                {
                    // A column list as long as the row counts as the whole row: with 3 cells,
                    // [0,1,2] and even [0,0,1] color the row object instead of single cells.
                    if (this.fillAllColumns || this.columnIndex.Count == tableItem.QuickTableRow.cells.Count)
                    {
                        tableItem.QuickTableRow.BackColor = this.backColor;
                        tableItem.QuickTableRow.ForeColor = this.foreColor;
                        return;
                    }
                    // Partial case, set on each cell's Recover colors: a 5-cell row with [1,7]
                    // paints cell 1 and skips 7.
                    for (int i = 0; i < this.columnIndex.Count; i++)
                    {
                        int index = this.columnIndex[i];
                        if (index < tableItem.QuickTableRow.cells.Count)
                        {
                            tableItem.QuickTableRow.cells[index].BackColorRecover = this.backColor;
                            tableItem.QuickTableRow.cells[index].ForeColorRecover = this.foreColor;
                        }
                    }
                }
                else
                {
                    // Without a row object the colors go into the item's CellsColor and
                    // CellsForeColor by index, bounded only by the count of CellsColor.
                    for (int i = 0; i < this.columnIndex.Count; i++)
                    {
                        var index = this.columnIndex[i];
                        if (index < tableItem.CellsColor.Count)
                        {
                            tableItem.CellsColor[index] = this.backColor;
                            tableItem.CellsForeColor[index] = this.foreColor;
                        }
                    }
                }
            }
        }

        public override void AntiRun(object sender)
        {
            var tableItem = sender as TableItem;
            if (tableItem != null)
            {
                if (tableItem.QuickTableRow != null)
                {
                    // Same test as Run, so the reset matches what was painted: a whole-row paint
                    // is reset whole, and a partial one by the same index list.
                    if (this.fillAllColumns || this.columnIndex.Count == tableItem.QuickTableRow.cells.Count)
                    {
                        tableItem.ResetColors();
                    }
                    else
                    {
                        tableItem.ResetColors(this.columnIndex);
                    }
                }
                else
                {
                    // Without a row object, each stored index whose value is below the count of
                    // CellsColor is passed to Remove on both color stores.
                    for (int index = 0; index < this.columnIndex.Count; index++)
                    {
                        var cell = this.columnIndex[index];
                        if (cell < tableItem.CellsColor.Count)
                        {
                            tableItem.CellsColor.Remove(cell);
                            tableItem.CellsForeColor.Remove(cell);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The list is copied so the clone and the original can change their columns independently;
        /// the initializer then overrides the whole-row flag set by the constructor.
        /// </summary>
        public override object Clone(AlertBase newAlert)
        {
            return new FillAction(newAlert)
            {
                Enabled = this.Enabled,
                fillAllColumns = this.fillAllColumns,
                backColor = this.backColor,
                foreColor = this.foreColor,
                columnIndex = new List<int>(this.columnIndex)
            };
        }

        #endregion

        #region SettingsSupport

        [Browsable(false)]
        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = base.Settings;
                // Colors are stored as ARGB integers and columns as text; GetColor and
                // GetColumnIndexFromString turn them back on load.
                settings.Add(new SettingItemString(Strings.ColumnIndexToStyle, GetColumnIndexFromList(this.columnIndex)));
                settings.Add(new SettingItemInteger(Strings.BackColor, this.backColor.ToArgb()));
                settings.Add(new SettingItemInteger(Strings.ForeColor, this.foreColor.ToArgb()));
                settings.Add(new SettingItemBoolean(Strings.IfFillAllColumns, this.fillAllColumns));
                return settings;
            }
            set
            {
                base.Settings = value;

                SettingsHolder holder = new SettingsHolder(value);
                // Columns and back color are read unconditionally; fore color and the whole-row
                // flag are optional, so settings without them keep the current values.
                this.columnIndex = GetColumnIndexFromString(holder[Strings.ColumnIndexToStyle].Value.ToString());
                this.backColor = GetColor((int)holder[Strings.BackColor].Value);
                if (holder.TryGetValue(Strings.ForeColor, out var item))
                    this.foreColor = GetColor((int)item.Value);
                if (holder.TryGetValue(Strings.IfFillAllColumns, out var item1))
                    this.fillAllColumns = (bool)item1.Value;
            }
        }

        /// <summary>
        /// Cell variant: empty column list and whole-row flag false, so what gets painted depends
        /// on the columns chosen later.
        /// </summary>
        public static IList<SettingItem> ColoringCellDefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.ColoringCell));
                result.Add(new SettingItemString(Strings.ColumnIndexToStyle, string.Empty));
                result.Add(new SettingItemInteger(Strings.BackColor, Color.FromArgb(33, 150, 243).ToArgb()));
                result.Add(new SettingItemInteger(Strings.ForeColor, Color.FromArgb(255, 241, 118).ToArgb()));
                result.Add(new SettingItemBoolean(Strings.IfFillAllColumns, false));
                return result;
            }
        }

        /// <summary>
        /// Row variant: same colors and empty column list, but whole-row flag true, so Run paints
        /// the full row regardless of the columns.
        /// </summary>
        public static IList<SettingItem> ColoringRowDefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.ColoringRow));
                result.Add(new SettingItemString(Strings.ColumnIndexToStyle, string.Empty));
                result.Add(new SettingItemInteger(Strings.BackColor, Color.FromArgb(33, 150, 243).ToArgb()));
                result.Add(new SettingItemInteger(Strings.ForeColor, Color.FromArgb(255, 241, 118).ToArgb()));
                result.Add(new SettingItemBoolean(Strings.IfFillAllColumns, true));
                return result;
            }
        }

        /// <summary>
        /// Maps 0 to Color.Empty, so an unset color, whose ToArgb is 0, loads back as Empty instead
        /// of fully transparent black.
        /// </summary>
        private static Color GetColor(int argb)
        {
            return argb == 0 ? Color.Empty : Color.FromArgb(argb);
        }

        private static string GetColumnIndexFromList(List<int> list)
        {
            // Each index is followed by Strings.Comma and trailing ',' characters are trimmed; an
            // empty list gives an empty string, which loads back as an empty list.
            string columns = string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                columns += list[i].ToString() + Strings.Comma;
            }
            columns = columns.TrimEnd(',');

            return columns;
        }

        /// <summary>
        /// Tokens that fail to parse are skipped silently, so "1,x,4" gives [1,4]. The alert editor
        /// separates the columns it picks with its own separator.
        /// </summary>
        private static List<int> GetColumnIndexFromString(string columns)
        {
            List<int> columnIndex = new List<int>();
            string[] array = columns.Split(new[] { ",", j.ll.갽() }, StringSplitOptions.RemoveEmptyEntries);
            int index = 0;
            for (int i = 0; i < array.Length; i++)
            {
                // int.TryParse with default styles accepts surrounding spaces and a sign, so " 2"
                // parses as 2; duplicates are kept in order.
                if (int.TryParse(array[i], out index))
                {
                    columnIndex.Add(index);
                }
            }

            return columnIndex;
        }
        #endregion
    }
}
