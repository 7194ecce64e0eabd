/*
 * Runs a table's quick search as an alert. For each row it checks, it marks the row visible or
 * hidden by searching, depending on whether any visible cell contains the search text. The text
 * comes from the first condition of the first group, which must be a SearchCondition. Setting
 * SearchAlert in the constructor keeps this alert out of the settings AlertBaseCollection saves.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class SearchAlert : AlertBase
    {
        private Table _table;

        public SearchAlert(Table table)
        {
            _table = table;
            this.SearchAlert = true;
        }

        public override bool Check(object obj, List<RunActionHandler> actionsRun, IColumnDefinitionProvider columnDefinition)
        {
            bool result = false;
            try
            {
                // Any failure here, such as obj not being a TableItem, disables the alert, logs it
                // and returns false without changing the row's visibility.
                TableItem row = (TableItem)obj;
                if (check(row))
                {
                    result = true;
                    row.QuickTableRow.VisibleBySearching = true;
                }
                else
                {
                    row.QuickTableRow.VisibleBySearching = false;
                }
            }
            catch (Exception exc)
            {
                this.Enabled = false;
                string msg = TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.SearchErrorPrefix() + this.Name + TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.SearchErrorSuffix();
                Core.Instance.Loggers.Log(exc, msg, LoggingLevel.Error);
            }
            return result;
        }

        private bool check(TableItem row)
        {
            string val = ((SearchCondition)ConditionGroups[0].Conditions[0]).ConditionObject.value;
            // Cell i is matched to column i, so the table's columns must line up with the row's
            // cells; empty, invisible or hidden cells are skipped.
            for (int i = 0; i < row.QuickTableRow.cells.Count; i++)
            {
                if (!string.IsNullOrEmpty(row.QuickTableRow.cells[i].FormattedValue) && _table.columns[i].Visible && !_table.columns[i].Hidden)
                {
                    string str = row.QuickTableRow.cells[i].FormattedValue;
                    // The match is an ordinal, case-insensitive substring test, so a search for
                    // "abc" finds the cell "xABCy".
                    if (str.Replace(NumberFormatInfo.CurrentInfo.PercentGroupSeparator, TradingPlatform.PresentationLayer.Renderers.Table.Language.Strings.DefaultText()).IndexOf(val, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override AlertBase CreateInstance()
        {
            return new SearchAlert(_table);
        }

        public override ConditionBase CreateConditionInstance()
        {
            return new TableAlertCondition();
        }

        public override ActionBase CreateActionInstance(TableAlertActionCodes code, AlertBase alert)
        {
            return TableAlertAction.CreateActionByCode(code, alert);
        }
    }
}
