using System;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The panels this program has, by the names the platform opens them with.
    /// </summary>
    internal static class Panels
    {
        internal sealed class Entry
        {
            public string Name;
            /// <summary>
            /// The panel's other name, where the code opens it under one (PluginNames, the header menu's Create items).
            /// </summary>
            public string Alias;
            public PanelArea Area;
            public string TypeName;

            /// <summary>
            /// The panel's class, null while its file is not in the build.
            /// </summary>
            public Type Type => typeof(Panels).Assembly.GetType(typeof(Panels).Namespace + "." + this.TypeName);

            public Plugin Create() => (Plugin)Activator.CreateInstance(this.Type);

            public PluginInfo Info() => new PluginInfo(this.Type)
            {
                Name = this.Name,
                Title = this.Name,
                FolderName = this.Name,
                WindowParameters = new NativeWindowParameters(NativeWindowParameters.Panel) { BrowserUsageType = BrowserUsageType.None },
            };
        }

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
        };

        /// <summary>
        /// The panels whose files are in the build.
        /// </summary>
        public static Entry[] Built => All.Where(e => e.Type != null).ToArray();

        public static Entry Find(string name) => All.FirstOrDefault(e => (e.Name == name || e.Alias == name) && e.Type != null);
    }
}
