/*
 * Hosts a table renderer as the plugin's UI and connects it to the plugin. Initialize creates the
 * table on a rendering control and binds it to the item type the subclass supplies. It then wires
 * the table's context menu, settings click, selection, drag and filter events to plugin handlers.
 * Later plugin callbacks for layout, timer, keys, localization, alerts, export and settings are
 * passed through to the table. Dispose releases the table and clears the field, and the members
 * that check for null then do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Exporting;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Custom plugin, holds Table control from Presentation Layer as its UI.
    /// Implements behaviors for automatic settings saving and loading, context menu support and option for symbol linking.
    /// </summary>
    public abstract class TablePlugin : Plugin
    {
        protected TradingPlatform.PresentationLayer.Renderers.Table.Table table;

        public TradingPlatform.PresentationLayer.Renderers.Table.Table Table => this.table;

        /// <summary>
        /// Subclasses must override this. Initialize reads it, so a subclass that does not override
        /// it throws during Initialize.
        /// </summary>
        protected virtual TradingPlatform.PresentationLayer.Renderers.Table.TableItem AssociatedTableItem => throw new Exception("Table item not implemented.");

        public override void Initialize()
        {
            base.Initialize();
            this.table = new TradingPlatform.PresentationLayer.Renderers.Table.Table(this.Window.CreateRenderingControl("TableRenderingControl"), this.Window.ClipboardManager);
            this.table.Initialize(this.AssociatedTableItem, null);
            this.table.ContextMenuReady += new Action<NativeContextMenu>(this.ShowContextMenu);
            this.table.OnSettingsContextMenuClick += () =>
          {
                // The click is ignored when the plugin info disallows settings, so no settings
                // panel opens.
                if (!this.PluginInfo.AllowSettings)
                    return;
                this.ShowPanelSettings("Table");
            };
            this.table.SelectionChanged += (sender, args) =>
          {
                if (!this.AllowSymbolLinking)
                    return;
                // Only the first selected item drives symbol linking. A null table, a null
                // selection or an empty selection exits without sending a symbol out.
                TableItem firstOrDefault = this.table?.SelectedItems?.FirstOrDefault<TableItem>();
                if (firstOrDefault == null)
                    return;
                this.SymbolLinking_Out(firstOrDefault.CurrentSymbol);
          };
            this.table.OnDoDragDrop += new Action<object[]>(this.Table_OnDoDragDrop);
            this.table.TableFilterMenuReady += new Action<TableFilterMenu>(this.ShowFilterMenu);
            this.CustomPluginTitle = new TablePluginTitle(this.table);
            this.table?.Localize(this.PluginInfo.FolderName);
        }

        protected override List<AlertData> TableAlertsData
        {
            // The getter reads the alerts live from the table. The setter stores the value in the
            // base first, then pushes the base's stored value, not the raw argument, into the
            // table.
            get => this.table.GetAletrsData();
            set
            {
                base.TableAlertsData = value;
                this.table.SetAlertsData(base.TableAlertsData);
            }
        }

        protected override TradingPlatform.PresentationLayer.Exporting.ExporterData GetExportData() => this.table.GetExpoprterData();

        protected override void OnLayoutUpdated()
        {
            base.OnLayoutUpdated();
            // Layout can update before Initialize has created the table or after Dispose has
            // cleared it, so a null table is skipped.
            if (this.table == null)
                return;
            this.table.Layout.Margin = this.NonClientMargin;
        }

        public override void OnAsyncTimer()
        {
            base.OnAsyncTimer();
            this.table?.OnTickAsync();
        }

        public override void OnKeyDown(NativeKeyEventArgs ev)
        {
            // The table handles the key before the base plugin does.
            this.table?.ProcessKeyDown(ev);
            base.OnKeyDown(ev);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                // The table's settings are nested under a group named "Settings" with sort index
                // 0. The setter below looks the group up by the same name, so the two names must
                // stay equal for a saved layout to load back.
                settings.Add(new SettingItemGroup("Settings", this.table.Settings, 0));
                return settings;
            }
            set
            {
                try
                {
                    base.Settings = value;
                    SettingItem settingItem;
                    // When no "Settings" entry exists, the table keeps its current settings.
                    // Exceptions are logged and not rethrown, so the base settings may already
                    // have been applied when the table part fails.
                    if (!new SettingsHolder(value).TryGetValue("Settings", out settingItem))
                        return;
                    this.table.Settings = settingItem.Value as IList<SettingItem>;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        public override void Localize()
        {
            this.table?.Localize(this.PluginInfo.FolderName);
            this.UpdateTitle();
            base.Localize();
        }

        public override void Dispose()
        {
            if (this.table != null)
            {
                this.table.Dispose();
                this.table = null;
            }
            base.Dispose();
        }

        public override void ProcessSettingsVisualGroups(IList<SettingItem> settings)
        {
            base.ProcessSettingsVisualGroups(settings);
            SettingItemVisualGroup parentGroup1 = new SettingItemVisualGroup(loc._("Table", null, "panel.table"), 10);
            settings.ApplyVisualGroup(parentGroup1, "Settings", "Table");
            SettingItemVisualGroup parentGroup2 = new SettingItemVisualGroup(loc._("Column Preferences", null, "panel.table"), 20);
            // Each item under Settings/Column Preferences that is not always hidden becomes its
            // own subgroup under the "Column Preferences" group (order 20). Its child settings are
            // assigned to that subgroup. An item whose value is not a setting list gets a
            // subgroup, but nothing is placed in it.
            foreach (SettingItem itemsByPath in settings.GetItemsByPath("Settings", "Column Preferences"))
            {
                if (itemsByPath.VisibilityMode != VisibilityMode.HiddenAlways)
                {
                    SettingItemVisualGroup visualGroup = new SettingItemVisualGroup(loc._(itemsByPath.Text, null, "panel.table"), itemsByPath.SortIndex, parentGroup2);
                    IList<SettingItem> collection = itemsByPath.Value as IList<SettingItem>;
                    if (collection != null)
                    {
                        foreach (SettingItem settingItem in (IEnumerable<SettingItem>)collection)
                            settingItem.VisualGroup = visualGroup;
                    }
                }
            }
        }

        protected virtual void Table_OnDoDragDrop(object[] obj) => this.DoDragDrop(obj);

        public override bool ContainsActiveAlgoLogic()
        {
            // Returns true only when at least one enabled alert has an action that implements
            // IBackgroundAction.
            if (this.table == null || this.table.alerts == null)
                return false;
            foreach (AlertBase alert in this.table.alerts.alerts)
            {
                if (alert.Enabled && alert.actions.Any<ActionBase>(a => a is IBackgroundAction))
                    return true;
            }
            return false;
        }

        public override ConnectionDependency GetConnectionStateDependency()
        {
            // Gathers connection ids from each table item's symbol dependency and from its
            // account's connection.
            List<string> connectionIds = new List<string>();
            if (this.table != null)
            {
                foreach (TableItem tableItem in this.table.GetTableItems<TableItem>(null))
                {
                    if (tableItem.CurrentSymbol != null)
                        connectionIds.AddRange(tableItem.CurrentSymbol.GetConnectionStateDependency().DependentConnectionsIds);
                    if (tableItem.CurrentAccount != null)
                        connectionIds.Add(tableItem.CurrentAccount.ConnectionId);
                }
            }
            ConnectionDependency baseDependency = base.GetConnectionStateDependency();
            // When the items give no ids, the base dependency is returned unchanged, including its
            // behavior. Otherwise the base ids are merged in, duplicates are removed and every
            // listed connection is required. For example, items on connections A and B with a base
            // list of B give {A, B} with RequiredAll.
            if (connectionIds.Count == 0)
                return baseDependency;
            if (baseDependency.DependentConnectionsIds != null)
                connectionIds.AddRange(baseDependency.DependentConnectionsIds);
            return new ConnectionDependency()
            {
                Behavior = ConnectionDependencyBehavior.RequiredAll,
                DependentConnectionsIds = connectionIds.Distinct<string>().ToArray<string>()
            };
        }
    }
}
