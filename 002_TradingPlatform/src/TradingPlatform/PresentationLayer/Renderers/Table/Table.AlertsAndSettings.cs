/*
 * Connects a table renderer's mouse-wheel scrolling, header localization, alert import and export,
 * row-count header text, removal of selected rows and persisted settings. Alerts move in and out
 * as AlertData objects: SetAlertsData turns them into TableAlert instances in the shared alerts
 * collection, and GetAletrsData rebuilds them from each alert's stored settings. Both directions
 * identify columns by HeaderKey and by the catalog of visible columns. The Settings property
 * builds a tree of setting items, and its setter reads the same key names back, so those names
 * must stay identical on both sides. The setter then re-runs column, sorting, grouping and menu
 * updates so the restored state takes effect.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public partial class Table : Renderer, IDisposable, ICustomizable, IColumnDefinitionProvider
    {
        /// <summary>
        /// Handlers are combined through a compare-and-swap loop rather than a lock. If another
        /// thread replaces the delegate between the read and the exchange, CompareExchange returns
        /// that newer value, and the loop retries against it so that neither change is lost.
        /// </summary>
        public event TableExternalMouseWheelProcessing ProcessExternalMouseWheel
        {
            add
            {
                TableExternalMouseWheelProcessing current = externalMouseWheelProcessing;
                TableExternalMouseWheelProcessing previous;
                do
                {
                    previous = current;
                    var combined = (TableExternalMouseWheelProcessing)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref externalMouseWheelProcessing, combined, previous);
                } while (current != previous);
            }
            // Mirrors the add accessor. Delegate.Remove is retried until the field still holds the
            // value it was computed from.
            remove
            {
                TableExternalMouseWheelProcessing current = externalMouseWheelProcessing;
                TableExternalMouseWheelProcessing previous;
                do
                {
                    previous = current;
                    var reduced = (TableExternalMouseWheelProcessing)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref externalMouseWheelProcessing, reduced, previous);
                } while (current != previous);
            }
        }

        /// <summary>
        /// Scrolls by moving firstVisibleRow and marking the buffer dirty. An editor that takes the
        /// wheel blocks scrolling, an open edit is committed first, and an external handler that
        /// returns true consumes the event.
        /// </summary>
        protected void OnMouseWheel(NativeMouseEventArgs e)
        {
            if (EditingControlCatchWheel) return;

            if (IsEditing)
            {
                EndEdit(true);
            }

            if (!EnableScrollOnMouseWheel) return;

            if (externalMouseWheelProcessing != null && externalMouseWheelProcessing(e, NativeControl))
                return;

            // Each 60 units of delta move one row, using integer division. For example, a delta of
            // -120 moves two rows down and +120 moves two rows up, while a delta of 30 gives 0 and
            // leaves the position unchanged.
            var deltaRows = firstVisibleRow;

            if (e.Delta < 0)
                deltaRows += Math.Abs(e.Delta / 60);
            else if (e.Delta > 0)
                deltaRows -= Math.Abs(e.Delta / 60);
            // CheckIndex receives the candidate row by ref and may change it. The new position is
            // applied, after the optional sticking check, only when CheckIndex returns true.
            if (CheckIndex(ref deltaRows))
            {
                if (UseSticking)
                    CheckStick(deltaRows);
                firstVisibleRow = deltaRows;
                Buffer.IsDirty = true;
            }
        }

        /// <summary>
        /// Recomputes header texts and tooltips for the current language, passing the plugin folder
        /// to the translation lookup. It then rebuilds the header context menu from them and forces
        /// a redraw.
        /// </summary>
        public virtual void Localize(string pluginFolderName = null)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (!columns[i].IsCustom && AssociatedItem.GetColumnDefinition(i) != null)
                {
                    // Custom columns, and columns their item gives no definition for, keep their own
                    // header text. Only built-in columns are translated, using their definition's
                    // header key and tooltip.
                    Columns[i].LocalizedHeaderText = loc._(AssociatedItem.GetColumnDefinition(i).HeaderKey, pluginFolderName, ThisAssemblyReflect.NameFrom());

                    if (AssociatedItem.GetColumnDefinition(i).HeaderToolTip != null)
                    {
                        Columns[i].ToolTipHeaderText = loc._(AssociatedItem.GetColumnDefinition(i).HeaderToolTip, pluginFolderName, ThisAssemblyReflect.NameFrom());
                    }

                    // Column-specific settings that support localization translate their own texts
                    // as well.
                    if (columns[i].AdditionalSettings is ILocalizable localizableColumn)
                    {
                        localizableColumn.Localize();
                    }
                }
            }

            UpdateHeaderContextMenu();

            Buffer.IsDirty = true;
        }

        /// <summary>
        /// Merges incoming alert descriptions into alerts.alerts. An item marked ToRemove deletes
        /// the alert with its ID. Any other item updates the alert with a matching ID or creates a
        /// new one, replacing its condition groups and actions completely. Triggers and the filter
        /// are reapplied only once, after all items are processed. Any exception, for example from
        /// First finding no match, is logged, and the remaining items are skipped.
        /// </summary>
        public void SetAlertsData(IList<AlertData> arertsData)
        {
            try
            {
                // The loop runs over a copy because removed items are also deleted from the
                // caller's list, which would otherwise break the enumeration.
                var accs = arertsData.ToList();
                foreach (var alertData in accs)
                {
                    AlertBase? alert;
                    if (alertData.ToRemove)
                    {
                        arertsData.Remove(alertData);
                        var targetAlert = alerts.alerts.First((alert) => alert.UniqueId == alertData.ID);
                        alerts.alerts.Remove(targetAlert);
                    }
                    else
                    {
                        if (alertData.Columns.Count == 0)
                        {
                            // An alert sent without a column catalog is given the table's current
                            // visible columns, so the name lookups below have something to match
                            // against.
                            alertData.Columns = GetColumnsCatalogData();
                        }

                        if (alertData.FilterAlert)
                        {
                            // A filter alert always reuses the existing TableAlert flagged as the
                            // filter alert instead of matching by ID. First throws if no such
                            // alert is present.
                            alert = alerts.alerts.First(alert => alert is TableAlert fa && fa.FilterAlert);
                        }
                        else
                        {
                            alert = alerts.alerts.FirstOrDefault((alert) => alert.UniqueId == alertData.ID);
                        }

                        if (alert == null)
                        {
                            alert = new TableAlert();
                        }


                        alert.Enabled = alertData.Enabled;
                        alert.Name = alertData.Name;
                        alert.IsColoringAlert = alertData.IsColoringAlert;
                        alert.NeedConfirmTrading = alertData.NeedConfirmTrading;
                        alert.FilterAlert = alertData.FilterAlert;
                        alert.SearchAlert = alertData.SearchAlert;
                        // The incoming ID is adopted only for non-filter alerts, so the existing
                        // filter alert keeps its own UniqueId.
                        if (!alertData.FilterAlert && alertData.ID != null)
                            alert.UniqueId = alertData.ID;

                        alert.ConditionGroups.Clear();
                        foreach (var group in alertData.Groups)
                        {
                            var patchedGroup = new ConditionGroupBase();
                            foreach (var conditionItem in group.ConditionItems)
                            {
                                // The condition value is carried as its string form, null if
                                // absent. UpdateValues is called on it before it is attached to a
                                // condition.
                                var val = new ConditionObject { value = conditionItem?.ConditionValue?.ToString() };
                                val.UpdateValues();

                                // Condition columns are resolved in two steps: by name in the
                                // alert's column catalog, then to the table column whose HeaderKey
                                // equals that name. A condition whose first column is not in the
                                // catalog is dropped.
                                var column0 = alertData.Columns.FirstOrDefault(x => x.Name == conditionItem.Column.Name);
                                var column1 = alertData.Columns.FirstOrDefault(x => x.Name == conditionItem.Column2?.Name);

                                if (column0 != null)
                                {
                                    // Column2Index is set to -1 when there is no second column.
                                    // GetAletrsData relies on that: it treats any negative index
                                    // as having no second column.
                                    patchedGroup.Conditions.Add(new TableAlertCondition
                                    {
                                        ColumnIndex = columns.First(x => x.HeaderKey == column0.Name).Index,
                                        Column2Index = column1 != null ? columns.First(x => x.HeaderKey == column1.Name).Index : -1,
                                        ConditionObject = val,
                                        type = conditionItem.ConditionType,
                                        Offset = conditionItem.Column1Offset,
                                        Offset2 = conditionItem.Column2Offset
                                    });
                                }


                            }

                            alert.ConditionGroups.Add(patchedGroup);
                        }

                        alert.actions.Clear();
                        foreach (var OutActionData in alertData.Actions)
                        {
                            // The action type comes from the ACTION_CODE item inside the action's
                            // own settings. CreateActionInstance builds the matching action, and
                            // the full settings list is then assigned to it.
                            TableAlertActionCodes ActionCode =
                                (TableAlertActionCodes)OutActionData.Items.GetItemByName(ConditionItem.ACTION_CODE).Value;
                            var action = alert.CreateActionInstance(ActionCode, alert);
                            action.Settings = OutActionData.Items;
                            alert.actions.Add(action);
                        }

                        // New alerts are added only once. An alert found by ID is already in the
                        // collection and was updated in place.
                        if (!alerts.alerts.Contains(alert))
                        {
                            alerts.alerts.Add(alert);
                        }
                    }
                }

                ApplyAlertTrigger(true);
                ApplyAlertFilter();

            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex, "SetAlertsData_AlertsSetting", LoggingLevel.Error);
            }
        }

        /// <summary>
        /// Builds the column catalog used by both alert directions: one entry per non-hidden
        /// column, in column order, with its HeaderKey, mapped base type, header text and custom
        /// flag.
        /// </summary>
        private List<ColumnBaseInformation?> GetColumnsCatalogData()
        {
            var columnsCatalog = new List<ColumnBaseInformation?>();
            for (var i = 0; i < columns.Count; i++)
            {
                if (!columns[i].Hidden)
                {
                    columnsCatalog.Add(new ColumnBaseInformation(
                        columns[i].HeaderKey,
                        AdvancedTextColumnRuleToTableColumnRule(columns[i].SortRule),
                        columns[i].HeaderText,
                        columns[i].IsCustom));
                }
            }

            return columnsCatalog;
        }

        /// <summary>
        /// Produces a serializable AlertData for every alert. Condition groups are read from the
        /// alert's Settings tree, where groups, conditions and condition fields are nested lists of
        /// SettingItem, rather than from its ConditionGroups.
        /// </summary>
        public List<AlertData> GetAletrsData()
        {
            var res = new List<AlertData>();

            foreach (var alert in alerts.alerts)
            {
                var outAlertData = new AlertData //tmp object for serialization
                {
                    Columns = GetColumnsCatalogData(),
                    Name = System.Net.WebUtility.HtmlDecode(alert.Name),
                    Groups = new List<ConditionGroup>(),
                    IsColoringAlert = alert.IsColoringAlert,
                    NeedConfirmTrading = alert.NeedConfirmTrading,
                    FilterAlert = alert.FilterAlert,
                    SearchAlert = alert.SearchAlert,
                    ID = alert.UniqueId,
                    Enabled = alert.Enabled
                };

                var groupsItem = (alert.Settings.GetItemByName(ConditionItem.GROUPS_PROPERTY_NAME).Value as List<SettingItem>); //this is list of groups
                foreach (var g in groupsItem)//list of conditions
                {
                    var outCondGroup = new ConditionGroup();
                    var conditions = g.Value as List<SettingItem>; // this is current condition(context) list
                    // A group whose value is not a list of setting items is skipped entirely and
                    // is not added to the output.
                    if (conditions != null)
                    {
                        outCondGroup.ConditionItems = new List<ConditionItem>();
                        foreach (var condition in conditions)
                        {
                            var conditionValues = condition.Value as List<SettingItem>;// concrete condition

                            // Each condition field is read by its ConditionItem key and cast
                            // directly. The enum and int casts assume the settings hold exactly
                            // these types.
                            var column1Index = (int)conditionValues.GetItemByName(ConditionItem.COLUMN1_PROPERTY_NAME).Value;
                            var column2Index = (int)conditionValues.GetItemByName(ConditionItem.COLUMN2_PROPERTY_NAME).Value;
                            var conditionTypeIndex = (int)conditionValues.GetItemByName(ConditionItem.CONDITIONPROPERTYNAME).Value;
                            var val = conditionValues.GetItemByName(ConditionItem.VALUE_PROPERTY).Value;
                            var column1Offset = (int)conditionValues.GetItemByName(ConditionItem.COLUMN1_OFFSET).Value;
                            var column2Offset = (int)conditionValues.GetItemByName(ConditionItem.COLUMN2_OFFSET).Value;

                            // A condition whose first column index is at or beyond the column
                            // count is dropped. A second index outside 0..Count-1, such as the -1
                            // written by SetAlertsData, leaves Column2 null.
                            var column1 = column1Index < columns.Count ? columns[column1Index] : null;
                            var column2 = column2Index >= 0 && column2Index < columns.Count ? columns[column2Index] : null;

                            if (column1 != null)
                            {
                                outCondGroup.ConditionItems.Add(new ConditionItem()
                                {
                                    Column = new ColumnBaseInformation(
                                        column1.HeaderKey,
                                        AdvancedTextColumnRuleToTableColumnRule(column1.SortRule),
                                        column1.HeaderText,
                                        column1.IsCustom),
                                    Column2 = column2 == null ? null :
                                        new ColumnBaseInformation(
                                        column2.HeaderKey,
                                        AdvancedTextColumnRuleToTableColumnRule(column2.SortRule),
                                        column2.HeaderText,
                                        column2.IsCustom),
                                    ConditionType = (TableConditionType)conditionTypeIndex,
                                    ConditionValue = val,
                                    Column1Offset = column1Offset,
                                    Column2Offset = column2Offset
                                });
                            }
                        }
                        outAlertData.Groups.Add(outCondGroup);
                    }
                }

                outAlertData.Actions = new List<ActionWrapper>();

                foreach (var action in alert.actions)
                {
                    outAlertData.Actions.Add(new ActionWrapper()
                    {
                        Items = (List<SettingItem>)action.Settings,
                    });
                }

                res.Add(outAlertData);
            }

            return res;
        }

        /// <summary>
        /// Maps a column's sort rule to the base type reported in the catalog. Numeric and Date map
        /// directly, while Text and any other rule fall back to Text.
        /// </summary>
        private TableBaseType AdvancedTextColumnRuleToTableColumnRule(AdvancedDataGridViewTextBoxColumnSortRule rule)
        {
            return rule switch
            {
                AdvancedDataGridViewTextBoxColumnSortRule.Numeric => TableBaseType.Numeric,
                AdvancedDataGridViewTextBoxColumnSortRule.Date => TableBaseType.Date,
                AdvancedDataGridViewTextBoxColumnSortRule.Text => TableBaseType.Text,
                _ => TableBaseType.Text
            };
        }

        /// <summary>
        /// Returns the row count shown in the header. When a filter or search alert is enabled it
        /// returns the filtered and total counts, for example "[12/40]" for 12 of 40 rows;
        /// otherwise it returns only "[12]". Any exception yields an empty string.
        /// </summary>
        public string GetHeaderText()
        {
            try
            {
                string text = "";
                int rowsCount = m_TableRows.Count;
                text = "[" + rowsCount.ToString() + "]";

                int filtered = GetRowsCount(TableRowType.CountFiltered);
                text = "[" + filtered.ToString() + "]";

                var hasActivitedAlert = filterAlert?.Enabled == true || (searchAlert?.Enabled == true);
                var filteredText = "[" + filtered.ToString() + "/" + m_TableRows.Count + "]";
                return hasActivitedAlert ? filteredText : text;
            }
            catch { return String.Empty; }
        }

        /// <summary>
        /// Removes every selected item while drawing is suspended, so the table is not repainted
        /// after each removal. It then clears the selection and marks the buffer dirty. Errors are
        /// logged, not thrown.
        /// </summary>
        public void RemoveSelectedItems()
        {
            try
            {
                if (Selected.Count == 0)
                    return;

                SuspendDrawing = true;

                for (int i = 0; i < Selected.Count; i++)
                {
                    RemoveItem(Selected[i]);
                }

                SuspendDrawing = false;

                Selected.Clear();

                Buffer.IsDirty = true;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }

        /// <summary>
        /// Hidden from the customization UI. The getter builds a fresh tree on each read, and the
        /// setter accepts a tree in the same shape: a general group keyed by the assembly name, a
        /// "Columns" group, an optional hidden "Alerts" group and a hidden sort-index integer.
        /// </summary>
        [CustomizableProperty(isVisible: false)]
        public IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = new List<SettingItem>();

                var gridTypeList = new List<SelectItem>
                {
                    new SelectItem(loc._("Cells", null, ThisAssemblyReflect.NameFrom()), (int)TableGridType.All),
                    new SelectItem(loc._("Horizontal", null, ThisAssemblyReflect.NameFrom()), (int)TableGridType.Horizontal),
                    new SelectItem(loc._("Vertical", null, ThisAssemblyReflect.NameFrom()), (int)TableGridType.Vertical),
                    new SelectItem(loc._("None", null, ThisAssemblyReflect.NameFrom()), (int)TableGridType.None)
                };

                // The displayed labels differ from the enum names: "Moderate" stores Normal and
                // "Spacious" stores Double.
                var spacingList = new List<SelectItem>
                {
                   new SelectItem(loc._("Compact", null, ThisAssemblyReflect.NameFrom()), (int)TableLineSpacing.Compact),
                   new SelectItem(loc._("Moderate", null, ThisAssemblyReflect.NameFrom()), (int)TableLineSpacing.Normal),
                   new SelectItem(loc._("Spacious", null, ThisAssemblyReflect.NameFrom()), (int)TableLineSpacing.Double)
                };

                settings.Add(new SettingItemGroup(ThisAssemblyReflect.NameFrom(), new List<SettingItem>
                {   // General
                    new SettingItemFont("Font", Font, 0) { Text = loc._("Font", null, ThisAssemblyReflect.NameFrom()), SortIndex = 0 },
                    new SettingItemSelectorLocalized("Spacing",
                        spacingList.GetItemByValue((int)LineSpacing),
                        spacingList,
                        0
                    )
                    { Text = loc._("Line spacing", null, ThisAssemblyReflect.NameFrom()), SortIndex = 2 },
                    new SettingItemSelectorLocalized("Grid type",
                         gridTypeList.GetItemByValue((int)ShowGrid),
                         gridTypeList,
                         0
                     )
                    { Text = loc._("Grid type", null, ThisAssemblyReflect.NameFrom()), SortIndex = 10 },
                    new SettingItemColor("Grid color", GridColor, 0) { Text = loc._("Color", null, ThisAssemblyReflect.NameFrom()), Relation = new SettingItemRelationEnability("Grid type", gridTypeList.Where(i => (TableGridType)i.Value != TableGridType.None).ToArray()), SortIndex = 11 },
                    new SettingItemBoolean("Sort ascending", Asc, 0) { Text = loc._("Sort ascending", null, ThisAssemblyReflect.NameFrom()), SortIndex = 20, VisibilityMode = VisibilityMode.Hidden },
                    new SettingItemBoolean("Autosize columns", Autosize, 0) { Text = loc._("Autosize", null, ThisAssemblyReflect.NameFrom()), SortIndex = 30, VisibilityMode = AllowAutoSize ? VisibilityMode.Visible : VisibilityMode.Hidden },
                    new SettingItemBoolean("Autosort columns", AutoSort, 0) { Text = loc._("Autosort table", null, ThisAssemblyReflect.NameFrom()), SortIndex = 40, VisibilityMode = AllowAutoSort ? VisibilityMode.Visible : VisibilityMode.Hidden},
                    new SettingItemInteger("FGroupIndex", fGroupIndex, 0) {VisibilityMode = VisibilityMode.Hidden},
                }, 0
                )
                );

                // Each column contributes a subgroup keyed by HeaderKey and ordered by
                // DisplayIndex. A blank or whitespace header is shown as "Untitled", and hidden
                // columns produce hidden groups.
                var columnsSettings = new List<SettingItem>();
                foreach (var column in columns)
                {
                    columnsSettings.Add(new SettingItemGroup(column.HeaderKey, column.Settings, column.DisplayIndex)
                    {
                        Text = column.HeaderText == null || !column.HeaderText.Trim().Any() ? loc._("Untitled", null, ThisAssemblyReflect.NameFrom()) : column.HeaderText,
                        VisibilityMode = column.Hidden ? VisibilityMode.Hidden : VisibilityMode.Visible
                    });
                }

                settings.Add(new SettingItemGroup("Columns", columnsSettings, 0) { Text = loc._("Columns", null, ThisAssemblyReflect.NameFrom()) });


                // Expanded and collapsed group states are saved under "Alerts". The group is
                // omitted when no state has been recorded.
                var groupsData = GetGroupsStateSettings();
                if (groupsData != null)
                {
                    settings.Add(new SettingItemGroup("Alerts", groupsData, 0) { VisibilityMode = VisibilityMode.Hidden });
                }

                // The sort index is stored under its own key, read back at the end of the setter.
                settings.Add(new SettingItemInteger(ThisAssemblyReflect.NameWithLetterFrom(), SortIndex) { VisibilityMode = VisibilityMode.Hidden });
                return settings;
            }
            set
            {
                // Every key is optional: missing items leave the current values unchanged. Values
                // that are present are cast directly to the type the getter writes.
                SettingItem item = null;
                var container = new SettingsHolder(value);
                if (container.TryGetValue(ThisAssemblyReflect.NameFrom(), out var settingItem))
                {
                    var root = new SettingsHolder((settingItem.Value as IList<SettingItem>));
                    {
                        if (root.TryGetValue("Font", out item))
                        {
                            if (item.Value is Font font)
                            {
                                Font = font;
                                // The glyph font is rebuilt at the new font's size so that icon
                                // buttons scale together with the text.
                                GlyphsFont = new Font(Resources.Fonts.IconsFont9.FontFamily, Font.Size);//need correct for iconic letter-buttons
                            }
                        }

                        if (root.TryGetValue("Sort ascending", out item))
                        {
                            Asc = (bool)item.Value;
                        }
                        if (root.TryGetValue("Autosize columns", out item))
                        {
                            Autosize = (bool)item.Value;
                        }
                        if (root.TryGetValue("Autosort columns", out item))
                        {
                            AutoSort = (bool)item.Value;
                        }
                        if (root.TryGetValue("Grid type", out item))
                            ShowGrid = (TableGridType)((SelectItem)item.Value).Value;
                        if (root.TryGetValue("Spacing", out item))
                            LineSpacing = (TableLineSpacing)((SelectItem)item.Value).Value;
                        if (root.TryGetValue("Grid color", out item))
                            GridColor = (Color)item.Value;

                        if (root.TryGetValue("FGroupIndex", out item))
                            fGroupIndex = (int)item.Value;
                    }
                }

                if (container.TryGetValue("Columns", out var columnsSettingItem))
                {
                    var columnsData = new SettingsHolder(columnsSettingItem.Value as IList<SettingItem>);
                    // Column settings are matched by HeaderKey. Keys with no matching column are
                    // ignored, and colours are reapplied once afterwards.
                    foreach (var columnSetting in columnsData)
                    {
                        var column = columns.FirstOrDefault(x => x.HeaderKey == columnSetting.Key);
                        if (column != null)
                        {
                            column.Settings = (columnSetting.Value.Value as IList<SettingItem>);
                        }
                    }
                    ColorColumns();
                }

                if (container.TryGetValue("Alerts", out var AlertsSettingItem))
                {
                    var alertsGroup = AlertsSettingItem as SettingItemGroup;
                    if (alertsGroup != null)
                    {
                        var groupStates = (alertsGroup.Value as List<SettingItem>);
                        // A missing state list returns from the whole setter, so the sort index
                        // and the refresh calls below are not run in that case.
                        if (groupStates == null)
                            return;
                        if (groupsState == null)
                            groupsState = new Dictionary<string, bool>();
                        // States are merged into the existing dictionary: matching keys are
                        // overwritten and other keys are kept. Group rows are then updated to
                        // match.
                        foreach (var groupState in groupStates)
                        {
                            groupsState[groupState.Name] = (bool)groupState.Value;
                        }
                        ChangeGroupRowsStates();
                    }
                }

                if (container.TryGetValue(ThisAssemblyReflect.NameWithLetterFrom(), out item)) { SortIndex = (int)item.Value; }
                // A restored sort index that points past the last column is reset to -1.
                if (sortIndex >= columns.Count)
                {
                    sortIndex = -1;
                }

                // Column updates run first and the header menu follows. Regroup runs before
                // Resort, so sorting applies to the regrouped rows.
                UpdateForceUpdateColumns();
                UpdateSortedColumns();
                UpdateHeaderContextMenu();

                Regroup();
                Resort();
            }
        }

        /// <summary>
        /// Calls SaveGroupsState first, then copies groupsState into one boolean item per key. It
        /// returns null when no state dictionary exists, which leads the Settings getter to omit
        /// the "Alerts" group.
        /// </summary>
        private IList<SettingItem>? GetGroupsStateSettings()
        {
            SaveGroupsState();
            if (groupsState == null)
                return null;

            var groupsStateSettings = new List<SettingItem>();

            foreach (var kvPair in groupsState)
            {
                groupsStateSettings.Add(new SettingItemBoolean(kvPair.Key, kvPair.Value));
            }

            return groupsStateSettings;
        }

    }
}
