/*
 * Lists the program's panels and dialogs and resolves a name the platform asks for to one of them.
 * Each Entry ties the platform's names to a class in this assembly, which is found by its type
 * name at run time, and builds the plugin and its PluginInfo from that class. Built supplies the
 * main window's panel set and Find serves lookups by name. Both skip entries whose class is not
 * found.
 */
using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The panels this program has, by the names the platform opens them with.
    /// </summary>
    internal static class Panels
    {
        /// <summary>
        /// One row of All. Its fields are set once in the initializer and then read by Find, Built,
        /// Create and Info.
        /// </summary>
        internal sealed class Entry
        {
            /// <summary>
            /// Used for PluginInfo's Name, Title and FolderName, and the first name Find compares.
            /// </summary>
            public string Name;
            /// <summary>
            /// The panel's other name, where the code opens it under one (PluginNames, the header menu's Create items).
            /// </summary>
            public string Alias;
            /// <summary>
            /// More names the code opens the plugin under (some of them hidden strings).
            /// </summary>
            public string[] OtherNames = new string[0];
            /// <summary>
            /// Window entries get a standalone bordered window in Info and are left out of Built.
            /// Every other area gets panel window parameters with no browser.
            /// </summary>
            public PanelArea Area;
            /// <summary>
            /// The class name without its namespace. Type prefixes the namespace of Panels, so
            /// "ChartPanel" is looked up as TradingPlatform.Start.ChartPanel, and the result is
            /// null when the assembly has no such class.
            /// </summary>
            public string TypeName;

            /// <summary>
            /// The panel's class, null while its file is not in the build.
            /// </summary>
            public Type Type => typeof(Panels).Assembly.GetType(typeof(Panels).Namespace + "." + this.TypeName);

            /// <summary>
            /// Needs an entry whose class is found: with Type null, Activator.CreateInstance throws
            /// ArgumentNullException. The class also needs a public parameterless constructor.
            /// </summary>
            public Plugin Create() => (Plugin)Activator.CreateInstance(this.Type);

            /// <summary>
            /// Builds a new PluginInfo on each call, with Title and FolderName repeating Name.
            /// </summary>
            public PluginInfo Info() => new PluginInfo(this.Type)
            {
                Name = this.Name,
                Title = this.Name,
                FolderName = this.Name,
                WindowParameters = this.Area == PanelArea.Window
                    ? new NativeWindowParameters { WindowStyle = NativeWindowStyle.SingleBorderWindow, BrowserUsageType = BrowserUsageType.Default }
                    : new NativeWindowParameters(NativeWindowParameters.Panel) { BrowserUsageType = BrowserUsageType.None },
            }.WithHotkeys();
        }

        /// <summary>
        /// Order matters: Find returns the first entry that matches, so a name listed on two
        /// entries resolves to the earlier one.
        /// </summary>
        public static readonly Entry[] All =
        {
            new Entry { Name = Plugin.CHART, Area = PanelArea.Main, TypeName = "ChartPanel", Alias = PluginNames.CHART },
            new Entry { Name = Plugin.TPO_CHART, Area = PanelArea.Main, TypeName = "TPOChartPanel", Alias = PluginNames.TPO_CHART },
            new Entry { Name = Plugin.DOM_SURFACE, Area = PanelArea.Main, TypeName = "DomSurfacePanel" },
            new Entry { Name = Plugin.LADDER_VIEW, Area = PanelArea.Side, TypeName = "LadderPanel" },
            new Entry { Name = Plugin.MARKET_DEPTH, Area = PanelArea.Bottom, TypeName = "MarketDepthPanel", Alias = PluginNames.MARKET_DEPTH },
            new Entry { Name = Plugin.TIMES_SALES, Area = PanelArea.Bottom, TypeName = "TimeAndSalesPanel", Alias = PluginNames.TIMES_SALES },
            new Entry { Name = Plugin.ORDERS_PANEL, Area = PanelArea.Bottom, TypeName = "OrdersPanel" },
            new Entry { Name = Plugin.POSITIONS_PANEL, Area = PanelArea.Bottom, TypeName = "PositionsPanel" },
            new Entry { Name = Plugin.TRADES_PANEL, Area = PanelArea.Bottom, TypeName = "TradesPanel" },
            new Entry { Name = Plugin.SETTINGS_SCREEN, Area = PanelArea.Window, TypeName = "SettingsScreenPlugin", OtherNames = new[] { StringTable.DrawingSettings, j.ll.걩겞(), "TradingPlatform.PresentationLayer.Plugins.CustomDialog.View.CustomDialogView" } },
            new Entry { Name = "ColorPicker", Area = PanelArea.Window, TypeName = "ColorPickerPlugin", OtherNames = new[] { j.ll.겕겲() } },
            new Entry { Name = "DropDown", Area = PanelArea.Window, TypeName = "DropDownPlugin", OtherNames = new[] { j.ll.겕겚() } },
            new Entry { Name = Plugin.SYMBOLS_LOOKUP, Area = PanelArea.Window, TypeName = "SymbolsLookupPlugin", OtherNames = new[] { "Symbols Lookup", j.ll.건겡() } },
            new Entry { Name = Plugin.ACCOUNTS_LOOKUP, Area = PanelArea.Window, TypeName = "AccountsLookupPlugin", OtherNames = new[] { "account_lookup", Localization.AccountsList } },
            new Entry { Name = Plugin.INDICATORS_LOOKUP, Area = PanelArea.Window, TypeName = "IndicatorScreenPlugin" },
            new Entry { Name = PluginKeys.IndicatorLookupView, Area = PanelArea.Window, TypeName = "IndicatorLookupPlugin" },
            new Entry { Name = Plugin.TABLE_FILTER_MENU, Area = PanelArea.Window, TypeName = "FilterPopupPlugin", OtherNames = new[] { "MARS QuikView" } },
            new Entry { Name = "OrderEntry", Area = PanelArea.Window, TypeName = "OrderEntryPlugin", OtherNames = new[] { j.ll.걩걨() } },
        };

        /// <summary>
        /// The panels of the main window whose files are in the build.
        /// </summary>
        public static Entry[] Built => All.Where(e => e.Type != null && e.Area != PanelArea.Window).ToArray();

        /// <summary>
        /// Compares Name, Alias and every OtherNames item with ordinal string equality. Returns
        /// null when nothing matches or when every matching entry's class is absent. An entry whose
        /// class is absent is skipped, so a later entry sharing the name can still be found.
        /// </summary>
        public static Entry Find(string name) => All.FirstOrDefault(e => (e.Name == name || e.Alias == name || e.OtherNames.Contains(name)) && e.Type != null);
    }
}
