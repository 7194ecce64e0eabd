/*
 * Evaluates alerts against table rows. Each check casts the incoming object to a TableItem, tests
 * its row cells against the user condition groups and then, if any exist, against the system
 * condition groups, and turns the outcome into action runs that fire only when it changes.
 * Condition groups are ORed and the conditions inside a group are ANDed. GetConditionValue
 * supplies each right-hand value, either from a constant held in the condition or from a second
 * column of the same row. Two per-item maps carry state between checks: lastItemState remembers
 * whether an item last passed, and prevItemStateByCondition remembers each crossing condition's
 * previous value. ClearCache resets that state for all items or for one item id, and the remaining
 * members create instances, clone the alert and list the values that conditions use for a column.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    /// <summary> Common class for alerts for Window Table Indicator plugin. </summary>
    public class TableAlert : AlertBase
    {
        /// <summary>
        /// Last pass/fail outcome per TableItem.ItemId. Check reads it so that actions fire only
        /// when an item turns from failing (or unseen) to passing, and AntiRun runs only when an
        /// item turns from passing (or unseen) to failing.
        /// </summary>
        public ConcurrentDictionary<string, bool> lastItemState = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Extra condition groups that a row must also satisfy after the user groups pass; null or
        /// empty means no extra gate. Clone shares this list by reference with the copy.
        /// </summary>
        public List<ConditionGroupBase> SystemConditions;

        public IColumnDefinitionProvider ColumnDefinitionProvider;
        /// <summary>
        /// Previous value of each crossing condition, keyed first by item id and then by condition
        /// ID, stored boxed as the column's double, int or long. Both calls to CheckConditions in
        /// Check pass this same map, so user and system conditions write into one inner map per
        /// item.
        /// </summary>
        public Dictionary<string, Dictionary<int, object>> prevItemStateByCondition = new Dictionary<string, Dictionary<int, object>>();

        /// <summary>
        /// Returns true whenever the row passes, even when actions are suppressed because the row
        /// also passed last time. The Run delegates of enabled actions are only collected into
        /// actionsRun for the caller to invoke. The condition code reads the columnsDefinition
        /// argument, not the ColumnDefinitionProvider field.
        /// </summary>
        public override bool Check(object obj, List<RunActionHandler> actionsRun, IColumnDefinitionProvider columnsDefinition)
        {
            bool result = false;
            try
            {
                // An argument that is not a TableItem throws InvalidCastException here, and the
                // catch below turns that into disabling this alert.
                TableItem item = (TableItem)obj;
                bool checkResult = CheckConditions(item, ConditionGroups, this.FilterAlert, columnsDefinition, prevItemStateByCondition);
                // System groups are evaluated only when the user groups pass, so their crossing
                // conditions record previous values only on those checks.
                if (checkResult && SystemConditions != null && SystemConditions.Count > 0)
                {
                    // The system result replaces the user result, so the row passes only if both
                    // lists pass.
                    checkResult = CheckConditions(item, SystemConditions, this.FilterAlert, columnsDefinition, prevItemStateByCondition); // must have 1 valid row for system condition    
                }
                if (checkResult)
                {
                    result = true;

                    // An item whose stored state is already true gets no new action runs. A
                    // missing entry counts as not having passed, so the first passing check of an
                    // item fires its actions. For example, a state of false followed by a pass
                    // fires; true followed by a pass does not.
                    if (lastItemState.TryGetValue(item.ItemId, out bool prevState) && prevState)
                    {
                        return result;
                    }
                    // Disabled actions are skipped here, but the AntiRun loop below calls every
                    // action regardless of Enabled.
                    for (var i = 0; i < actions.Count; i++)
                    {
                        if (actions[i].Enabled)
                        {
                            actionsRun.Add(actions[i].Run);
                        }
                    }

                    // Recorded after queuing the actions so the next passing check for this item
                    // returns early.
                    lastItemState.AddOrUpdate(item.ItemId, true, (_, _) => true);
                }
                else
                {
                    // Mirror of the passing branch: only a stored false suppresses AntiRun, so an
                    // item seen for the first time that fails still gets AntiRun on each action.
                    if (lastItemState.TryGetValue(item.ItemId, out bool prevState) && !prevState)
                    {
                        return result;
                    }
                    for (var i = 0; i < actions.Count; i++)
                    {
                        // AntiRun receives the item itself, unlike Run, which is only queued as a
                        // delegate.
                        actions[i].AntiRun(item);
                    }
                    lastItemState.AddOrUpdate(item.ItemId, false, (_, _) => false);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the cast, the conditions or the actions switches the alert
                // off through Enabled and is logged with the alert name rather than propagated.
                // The method then returns the current value of result.
                this.Enabled = false;
                // The alert name is placed between the two localized message fragments.
                var mesAlert = Localization.Str("Error occurred during table alert check. Alert: $") + this.Name + Localization.Str("$ . Alert is disabled.");
                Core.Instance.Loggers.Log(ex, mesAlert);
            }
            return result;
        }

        /// <summary> Get result of alert conditions checking </summary>
        private static bool CheckConditions(TableItem item, List<ConditionGroupBase> conditionGroups, bool filterAlert, IColumnDefinitionProvider columnDefinitionProvider, Dictionary<string, Dictionary<int, object>> prevItemStateByCondition)
        {
            // Groups are tried in order, and the first group whose conditions all pass returns
            // true; false comes only after every group fails. Inside a group the first failing
            // condition stops the group, so the later conditions, including crossing ones, are not
            // evaluated and do not update their stored previous values on that check.
            try
            {
                // A null item or a missing row gives a cell count of 0. In that case the
                // per-condition block below is skipped entirely, checkResult stays true and the
                // first group passes.
                var cellCount = item?.QuickTableRow?.cells.Count ?? 0;
                var cellsNumber = cellCount;
                var groupsNumber = conditionGroups?.Count ?? 0;

                // With no groups the outcome is filterAlert itself, so a filter alert with no
                // conditions passes every row and a non-filter alert passes none.
                if (groupsNumber == 0)
                {
                    return filterAlert;
                }

                for (int i = 0; i < groupsNumber; i++)
                {
                    bool checkResult = true;    // true if all conditions of group are OK
                    var group = conditionGroups[i];
                    // A group with no conditions leaves checkResult true and therefore passes at
                    // once.
                    for (var j = 0; j < group.Conditions.Count; j++)
                    {
                        // Every condition in these lists must be a TableAlertCondition.
                        // CreateConditionInstance produces that type, and any other type throws
                        // here.
                        var condition = (TableAlertCondition)group.Conditions[j];
                        if (item?.QuickTableRow != null)
                        {
                            // A Column2Index of -1 means the right-hand side is a constant from
                            // ConditionObject; otherwise both indexes must fall inside the row.
                            // For example, with 5 cells a ColumnIndex of 7 is out of range: a
                            // filter alert skips that condition as if it passed, and any other
                            // alert fails the group.
                            if (condition.ColumnIndex >= cellsNumber || (condition.Column2Index != -1 && condition.Column2Index >= cellsNumber))
                            {
                                if (!filterAlert)
                                {
                                    checkResult = false;
                                    break;
                                }
                                continue;
                            }
                            // The first column's declared type, not the runtime type of the cell
                            // value, picks the comparison branch and the cast applied to the
                            // value. A value of another type throws InvalidCastException.
                            var firstCellType = columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].ColumnType;
                            // A null value in a non-string column fails the condition. String
                            // columns compare FormattedValue instead and handle null there.
                            if (firstCellType != TableComparingType.String && item.QuickTableRow.cells[condition.ColumnIndex].Value == null)
                            {
                                checkResult = false;
                                break;
                            }
                            // Defaults to String when there is no second column; GetConditionValue
                            // ignores it in that case.
                            var secondCellType = TableComparingType.String;
                            if (condition.Column2Index != -1)
                            {
                                secondCellType = columnDefinitionProvider.ColumnDefinitions[condition.Column2Index].ColumnType;
                                // A numeric first column cannot be compared with a string or
                                // DateTime second column, so such a condition fails outright.
                                // Other mismatched pairings reach GetConditionValue; for example,
                                // a DateTime first column with a non-DateTime second column yields
                                // DateTime.MinValue there.
                                if ((firstCellType == TableComparingType.Double || firstCellType == TableComparingType.Int || firstCellType == TableComparingType.Long) && (secondCellType == TableComparingType.String || secondCellType == TableComparingType.DateTime))
                                {
                                    checkResult = false;    // compare different core types
                                    break;
                                }
                            }
                            // Each case gets the right-hand value through GetConditionValue and
                            // only ever sets checkResult to false. A comparing type with no case
                            // in the inner switch leaves the condition passing, and because the
                            // ordering cases have no String branch, a string column always passes
                            // them.
                            switch (condition.type)
                            {
                                case TableConditionType.Equal:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.String:
                                            // Both sides are lowercased before comparing: the cell
                                            // text here and the right-hand side inside
                                            // GetConditionValue. So a cell showing "ABC" equals a
                                            // condition value of "abc".
                                            var stringCellValue = item.QuickTableRow.cells[condition.ColumnIndex].FormattedValue;
                                            if (stringCellValue != null)
                                            {
                                                stringCellValue = stringCellValue.ToLower();
                                            }
                                            // A string first column takes the right-hand side as
                                            // text: the constant, or the second column's
                                            // FormattedValue, lowercased either way.
                                            var stringConditionValue = (string)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (stringCellValue != stringConditionValue)    // should be ordinal comparing
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Double:
                                            // For indicator columns with a positive Offset, the
                                            // compared value comes from GetCellValue at that
                                            // offset instead of the current cell, though the
                                            // current cell is still cast first. NaN is then
                                            // compared as 0, so a NaN cell equals a condition
                                            // value of 0.
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            // GetConditionValue maps a NaN right-hand side to 0 as
                                            // well, so two NaN sides compare as equal.
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            // Exact floating-point equality with no tolerance, so
                                            // 0.1 + 0.2 does not equal 0.3.
                                            if (doubleCellValue != doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            // Int and Long cells are cast straight from Value,
                                            // with no indicator-offset lookup and no NaN mapping.
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue != intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue != longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            // DateTime equality allows up to one second of
                                            // difference either way. TrimSeconds is applied to the
                                            // cell value only, and the right-hand value is used as
                                            // returned. For example, a difference of 0.5 s passes
                                            // and one of 2 s fails.
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (Math.Abs((cellDateValue.TrimSeconds() - conditionDateValue).TotalSeconds) > 1)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                case TableConditionType.NotEqual:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.String:
                                            // Same lowercasing as in Equal, with the outcome
                                            // inverted.
                                            var stringCellValue = item.QuickTableRow.cells[condition.ColumnIndex].FormattedValue;
                                            if (stringCellValue != null)
                                            {
                                                stringCellValue = stringCellValue.ToLower();
                                            }
                                            var stringConditionValue = (string)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (stringCellValue == stringConditionValue)    // should be ordinal comparing
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Double:
                                            // Same value lookup and NaN handling as in Equal. With
                                            // NaN read as 0, a NaN cell fails NotEqual against a
                                            // value of 0.
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (doubleCellValue == doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue == intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue == longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            // Fails when the trimmed cell time and the right-hand
                                            // time are less than one second apart.
                                            if (Math.Abs((cellDateValue.TrimSeconds() - conditionDateValue).TotalSeconds) < 1)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                case TableConditionType.MoreEqual:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.Double:
                                            // The ordering cases share Equal's value lookup and
                                            // NaN-to-0 mapping; only the failing comparison
                                            // differs. Here the condition fails when the cell is
                                            // below the right-hand side.
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (doubleCellValue < doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue < intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue < longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            // Only the cell value goes through TrimSeconds before
                                            // the ordering comparison.
                                            if (cellDateValue.TrimSeconds() < conditionDateValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                // Equal values fail MoreThan, unlike MoreEqual: with a condition
                                // value of 10, a cell of 10 fails and a cell of 10.5 passes.
                                case TableConditionType.MoreThan:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.Double:
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (doubleCellValue <= doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue <= intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue <= longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (cellDateValue.TrimSeconds() <= conditionDateValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                // Fails when the cell is above the right-hand side; equal values
                                // pass.
                                case TableConditionType.LessEqual:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.Double:
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (doubleCellValue > doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue > intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue > longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (cellDateValue.TrimSeconds() > conditionDateValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                // Fails when the cell is at or above the right-hand side.
                                case TableConditionType.LessThan:
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.Double:
                                            var doubleCellValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                doubleCellValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            if (double.IsNaN(doubleCellValue))
                                            {
                                                doubleCellValue = 0;
                                            }
                                            var doubleConditionValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (doubleCellValue >= doubleConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Int:
                                            var intCellValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var intConditionValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (intCellValue >= intConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.Long:
                                            var longCellValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var longConditionValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (longCellValue >= longConditionValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;

                                        case TableComparingType.DateTime:
                                            DateTime cellDateValue = (DateTime)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            DateTime conditionDateValue = (DateTime)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);
                                            if (cellDateValue.TrimSeconds() >= conditionDateValue)
                                            {
                                                checkResult = false;
                                            }
                                            break;
                                    }
                                    break;

                                // The three threshold conditions compare the current value with
                                // the one stored on the previous check. CrossUp means the value
                                // went from at or below the threshold to strictly above it, and
                                // CrossDown the reverse. For example, with threshold 100, prev 99
                                // and current 101 is CrossUp. Flat passes when neither crossing
                                // happened.
                                case TableConditionType.Flat:
                                case TableConditionType.CrossUp:
                                case TableConditionType.CrossDown:
                                    // These cases have no String or DateTime branch, so such
                                    // columns pass without recording anything.
                                    switch (firstCellType)
                                    {
                                        case TableComparingType.Double:
                                            var currentDoubleValue = (double)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            if (columnDefinitionProvider.ColumnDefinitions[condition.ColumnIndex].lsIndicatorColumn && condition.Offset > 0)
                                            {
                                                currentDoubleValue = (double)item.QuickTableRow.GetCellValue(condition.ColumnIndex, condition.Offset).Item1;
                                            }
                                            // Unlike the plain comparisons, a NaN current value
                                            // fails the condition and nothing is stored, so the
                                            // previous value kept for this condition stays as it
                                            // was.
                                            if (double.IsNaN(currentDoubleValue))
                                            {
                                                checkResult = false;
                                                // The continue moves on to the next condition of the
                                                // group without the usual break. The remaining
                                                // conditions still run and record their values,
                                                // while checkResult stays false and the group fails.
                                                continue;
                                            }

                                            // The threshold comes from GetConditionValue, so it
                                            // may be a constant or the second column's value.
                                            var conditionDoubleValue = (double)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);

                                            // NaN marks that no double was stored for this item
                                            // and condition, including when a value of another
                                            // type was stored earlier.
                                            double prevDoubleColValue = double.NaN;
                                            if (prevItemStateByCondition.TryGetValue(item.ItemId, out var d) && d.TryGetValue(condition.ID, out object prevDoubleValue) && prevDoubleValue is double value)
                                            {
                                                prevDoubleColValue = value;
                                            }

                                            // The inner map for an item is created lazily, on its
                                            // first crossing condition.
                                            if (!prevItemStateByCondition.TryGetValue(item.ItemId, out _))
                                            {
                                                prevItemStateByCondition[item.ItemId] = new();
                                            }
                                            // The current value is stored before the crossing
                                            // test, so the next check compares against this one
                                            // whatever the outcome. For example, with a threshold
                                            // of 100, a first check of 101 is stored and fails,
                                            // and a second check of 99 then satisfies CrossDown.
                                            prevItemStateByCondition[item.ItemId][condition.ID] = currentDoubleValue;

                                            // The first check of a condition for an item can never
                                            // pass, because there is no earlier value to cross
                                            // from.
                                            if (double.IsNaN(prevDoubleColValue))
                                            {
                                                checkResult = false;
                                                continue;
                                            }

                                            // Touching the threshold counts only on the starting
                                            // side. With a threshold of 100, prev 100 and current
                                            // 101 is CrossUp, while prev 99 and current 100 is
                                            // neither crossing, so Flat passes.
                                            var crossDoubleUp = currentDoubleValue > conditionDoubleValue && prevDoubleColValue <= conditionDoubleValue;
                                            var crossDoubleDown = currentDoubleValue < conditionDoubleValue && prevDoubleColValue >= conditionDoubleValue;

                                            // These breaks leave the inner switch; the outer break
                                            // and the checkResult test after the switch then end
                                            // the group.
                                            if (condition.type == TableConditionType.CrossUp && !crossDoubleUp)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.CrossDown && !crossDoubleDown)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.Flat && (crossDoubleDown || crossDoubleUp))
                                            {
                                                checkResult = false;
                                                break;
                                            }

                                            break;

                                        case TableComparingType.Int:
                                            // Int and long crossings read the current cell
                                            // directly, with no indicator-offset lookup and no NaN
                                            // check.
                                            var currentIntValue = (int)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var conditionIntValue = (int)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);

                                            // int.MinValue marks that no int was stored for this
                                            // item and condition.
                                            var prevIntValue = int.MinValue;
                                            if (prevItemStateByCondition.TryGetValue(item.ItemId, out var intStates) && intStates.TryGetValue(condition.ID, out object intValue) && intValue is int value2)
                                            {
                                                prevIntValue = value2;
                                            }

                                            if (!prevItemStateByCondition.TryGetValue(item.ItemId, out _))
                                            {
                                                prevItemStateByCondition[item.ItemId] = new();
                                            }
                                            prevItemStateByCondition[item.ItemId][condition.ID] = currentIntValue;
                                            // As with doubles, the first check fails after storing
                                            // the value, and the continue lets the rest of the
                                            // group run while the group still fails.
                                            if (prevIntValue == int.MinValue)
                                            {
                                                checkResult = false;
                                                continue;
                                            }

                                            var crossIntUp = (currentIntValue > conditionIntValue && prevIntValue <= conditionIntValue);
                                            var crossIntDown = (currentIntValue < conditionIntValue && prevIntValue >= conditionIntValue);

                                            if (condition.type == TableConditionType.CrossUp && !crossIntUp)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.CrossDown && !crossIntDown)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.Flat && (crossIntDown || crossIntUp))
                                            {
                                                checkResult = false;
                                                break;
                                            }

                                            break;

                                        case TableComparingType.Long:
                                            var currentLongValue = (long)item.QuickTableRow.cells[condition.ColumnIndex].Value;
                                            var conditionLongValue = (long)GetConditionValue(condition.ConditionObject, item.QuickTableRow, firstCellType, secondCellType, columnDefinitionProvider, condition.Column2Index, condition.Offset2);

                                            // The long sentinel is int.MinValue widened to long,
                                            // and it is compared in the same widened form below.
                                            var prevLongValue = (long)int.MinValue;
                                            if (prevItemStateByCondition.TryGetValue(item.ItemId, out var longStates) && longStates.TryGetValue(condition.ID, out object longValue) && longValue is long value1)
                                            {
                                                prevLongValue = value1;
                                            }

                                            if (!prevItemStateByCondition.TryGetValue(item.ItemId, out _))
                                            {
                                                prevItemStateByCondition[item.ItemId] = new();
                                            }
                                            // Stored boxed as long, so the is-long pattern on the
                                            // next check matches it.
                                            prevItemStateByCondition[item.ItemId][condition.ID] = currentLongValue;
                                            if (prevLongValue == (long)int.MinValue)
                                            {
                                                checkResult = false;
                                                continue;
                                            }

                                            var crossLongUp = (currentLongValue > conditionLongValue && prevLongValue <= conditionLongValue);
                                            var crossLongDown = (currentLongValue < conditionLongValue && prevLongValue >= conditionLongValue);

                                            if (condition.type == TableConditionType.CrossUp && !crossLongUp)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.CrossDown && !crossLongDown)
                                            {
                                                checkResult = false;
                                                break;
                                            }
                                            if (condition.type == TableConditionType.Flat && (crossLongDown || crossLongUp))
                                            {
                                                checkResult = false;
                                                break;
                                            }

                                            break;
                                    }
                                    break;

                                // The cell text and ConditionObject.value are both lowercased
                                // before the search. An empty
                                // or null cell fails. Contains is a culture-insensitive ordinal
                                // search, unlike the lowercasing.
                                case TableConditionType.Contains:
                                    // Any column type other than String fails Contains.
                                    if (firstCellType == TableComparingType.String)
                                    {
                                        var stringCellValue = item.QuickTableRow.cells[condition.ColumnIndex].FormattedValue;
                                        if (stringCellValue != null)
                                        {
                                            stringCellValue = stringCellValue.ToLower();
                                        }
                                        // An empty condition value is contained in every non-empty
                                        // cell, so it passes any cell that has text.
                                        if (string.IsNullOrEmpty(stringCellValue) || !stringCellValue.Contains(condition.ConditionObject.value?.ToLower()))
                                        {
                                            checkResult = false;
                                        }
                                    }
                                    else
                                    {
                                        checkResult = false;
                                    }
                                    break;

                                // Passes for a null or empty cell, and fails when the lowercased
                                // cell holds the lowercased value; a non-string column fails. For
                                // example, a cell "Buy Limit" with the value "limit" fails
                                // NotContains.
                                case TableConditionType.NotContains:
                                    if (firstCellType == TableComparingType.String)
                                    {
                                        var stringCellValue = item.QuickTableRow.cells[condition.ColumnIndex].FormattedValue;
                                        if (stringCellValue != null)
                                        {
                                            stringCellValue = stringCellValue.ToLower();
                                        }
                                        if (!string.IsNullOrEmpty(stringCellValue) && stringCellValue.Contains(condition.ConditionObject.value?.ToLower()))
                                        {
                                            checkResult = false;
                                        }
                                    }
                                    else
                                    {
                                        checkResult = false;
                                    }
                                    break;

                                // Unknown condition types leave checkResult true, so the condition
                                // passes.
                                default:
                                    break;
                            }
                        }
                        // Stops the group at its first failed condition; the conditions after it
                        // are not evaluated.
                        if (!checkResult)
                        {
                            break;
                        }
                    }
                    // One fully passing group is enough; the remaining groups are not evaluated.
                    if (checkResult)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions go on to the caller; Check catches them and disables the alert.
                throw ex;
            }
        }

        /// <summary>
        /// Returns the right-hand value, boxed in the type that matches firstCellType so that the
        /// caller's unboxing cast succeeds. offsetColumnIndex receives the condition's Column2Index
        /// and offset its Offset2; -1 selects the constant field of ConditionObject for that type.
        /// </summary>
        private static object GetConditionValue(ConditionObject conditionObject, TableRow cells, TableComparingType firstCellType, TableComparingType secondCellType, IColumnDefinitionProvider columnDefinitionProvider, int offsetColumnIndex, int offset)
        {
            switch (firstCellType)
            {
                case TableComparingType.Double:
                    double doubleValue;
                    // With no second column, the constant field matching the comparing type is
                    // used.
                    if (offsetColumnIndex == -1)
                    {
                        doubleValue = conditionObject.doubleValue;
                    }
                    else if (columnDefinitionProvider.ColumnDefinitions[offsetColumnIndex].lsIndicatorColumn && offset > 0)
                    {
                        // An indicator second column with a positive Offset2 is read at that
                        // offset through GetCellValue, before the second column's own type is
                        // considered.
                        doubleValue = (double)cells.GetCellValue(offsetColumnIndex, offset).Item1;
                    }
                    else
                    {
                        // Int and long second-column values are widened to double; any other type
                        // yields 0.
                        if (secondCellType == TableComparingType.Double)
                        {
                            doubleValue = (double)cells.cells[offsetColumnIndex].Value;
                        }
                        else if (secondCellType == TableComparingType.Int)
                        {
                            doubleValue = (int)cells.cells[offsetColumnIndex].Value;
                        }
                        else if (secondCellType == TableComparingType.Long)
                        {
                            doubleValue = (long)cells.cells[offsetColumnIndex].Value;
                        }
                        else
                        {
                            doubleValue = 0;
                        }
                    }
                    // NaN from any source becomes 0, matching the NaN-to-0 mapping of the
                    // left-hand side in the plain comparisons.
                    if (double.IsNaN(doubleValue))
                    {
                        doubleValue = 0;
                    }
                    return doubleValue;

                case TableComparingType.Int:
                    int intValue;
                    if (offsetColumnIndex == -1)
                    {
                        intValue = conditionObject.intValue;
                    }
                    else if (secondCellType == TableComparingType.Double)
                    {
                        // A double second column is truncated toward zero by the cast, so 3.9
                        // becomes 3 and -3.9 becomes -3.
                        intValue = (int)(double)cells.cells[offsetColumnIndex].Value;
                    }
                    else if (secondCellType == TableComparingType.Int)
                    {
                        intValue = (int)cells.cells[offsetColumnIndex].Value;
                    }
                    else if (secondCellType == TableComparingType.Long)
                    {
                        // A long second column is narrowed to int by the cast.
                        intValue = (int)(long)cells.cells[offsetColumnIndex].Value;
                    }
                    else
                    {
                        intValue = 0;
                    }
                    return intValue;

                case TableComparingType.Long:
                    long longValue;
                    if (offsetColumnIndex == -1)
                    {
                        longValue = conditionObject.longValue;
                    }
                    else if (secondCellType == TableComparingType.Double)
                    {
                        // A double is truncated toward zero as for int, and an int second column
                        // widens to long.
                        longValue = (long)(double)cells.cells[offsetColumnIndex].Value;
                    }
                    else if (secondCellType == TableComparingType.Int)
                    {
                        longValue = (int)cells.cells[offsetColumnIndex].Value;
                    }
                    else if (secondCellType == TableComparingType.Long)
                    {
                        longValue = (long)cells.cells[offsetColumnIndex].Value;
                    }
                    else
                    {
                        longValue = 0;
                    }
                    return longValue;

                case TableComparingType.String:
                    string strValue;
                    if (offsetColumnIndex == -1)
                    {
                        // The constant text is lowercased below like the cell text, so comparisons
                        // ignore letter case.
                        strValue = conditionObject.value;
                    }
                    else
                    {
                        strValue = cells.cells[offsetColumnIndex].FormattedValue;
                    }
                    // A null right-hand side stays null and then equals only a null cell text.
                    if (strValue != null)
                    {
                        strValue = strValue.ToLower();
                    }
                    return strValue;

                case TableComparingType.DateTime:
                    DateTime dateTimeValue;
                    if (offsetColumnIndex == -1)
                    {
                        dateTimeValue = conditionObject.dateTimeValue;
                    }
                    else if (secondCellType == TableComparingType.DateTime)
                    {
                        // Only a DateTime second column is read; any other type yields
                        // DateTime.MinValue, and no DateTime cell is below that value.
                        dateTimeValue = (DateTime)cells.cells[offsetColumnIndex].Value;
                    }
                    else
                    {
                        dateTimeValue = DateTime.MinValue;
                    }
                    return dateTimeValue;
            }
            // Every caller in this class passes one of the five types handled above, so those
            // calls do not reach this return.
            return null;
        }

        /// <summary>
        /// Makes the alerts of a table's alert collection.
        /// </summary>
        public static AlertBase CreateTableAlert() => new TableAlert();

        /// <inheritdoc/>
        protected override AlertBase CreateInstance()
        {
            // Returns a new TableAlert whose per-item state maps start empty.
            return new TableAlert();
        }

        public override ConditionBase CreateConditionInstance()
        {
            // CheckConditions casts every condition to TableAlertCondition, so conditions for this
            // alert must come from here or be of that type.
            return new TableAlertCondition();
        }

        public override ActionBase CreateActionInstance(TableAlertActionCodes code, AlertBase alert)
        {
            // Action creation is handed to TableAlertAction.CreateActionByCode with the given code
            // and alert.
            return TableAlertAction.CreateActionByCode(code, alert);
        }

        /// <summary> Copy all alert settings to new alert object </summary>
        public override object Clone()
        {
            // base.Clone creates the copy, and only SystemConditions is then assigned here. It is
            // the same list reference, so editing the list through either alert affects both.
            TableAlert clone = (TableAlert)base.Clone();
            clone.SystemConditions = SystemConditions; // ref copy оk
            return clone;
        }

        public override void ClearCache()
        {
            // Clearing lastItemState makes the next passing check fire actions again for every
            // item. Clearing prevItemStateByCondition means every crossing condition needs two
            // checks again before it can pass.
            this.lastItemState?.Clear();
            this.prevItemStateByCondition.Clear();
        }

        public void ClearCache(string id)
        {
            // Resets one item only; TryRemove and the key test make a missing id a no-op.
            this.lastItemState.TryRemove(id, out _);
            if (this.prevItemStateByCondition.ContainsKey(id))
            {
                this.prevItemStateByCondition.Remove(id);
            }
        }

        public void AddAction(TableAlertAction action)
        {
            // Sets the action's Alert back-reference before adding the action to the list that
            // Check iterates.
            action.Alert = this;
            actions.Add(action);
        }

        /// <summary> Returns values of all conditions that use passed column </summary>
        /// <param name="colIndex">Table column index</param>
        public List<string> GetUsedInConditionsValues(int colIndex)
        {
            // Scans only ConditionGroups, not SystemConditions, and matches on the first column
            // index only, so a column used as Column2Index is not reported. The values are the raw
            // ConditionObject.value strings, not lowercased; they may be null and may repeat.
            var values = new List<string>();
            for (int i = 0; i < this.ConditionGroups.Count; i++)
            {
                for (int j = 0; j < this.ConditionGroups[i].Conditions.Count; j++)
                {
                    if (((TableAlertCondition)this.ConditionGroups[i].Conditions[j]).ColumnIndex == colIndex)
                    {
                        values.Add(this.ConditionGroups[i].Conditions[j].ConditionObject.value);
                    }
                }
            }
            return values;
        }
    }
}
