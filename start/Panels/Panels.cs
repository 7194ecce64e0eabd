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
            new Entry { Name = Plugin.CHART, Area = PanelArea.Main, TypeName = "ChartPanel" },
            new Entry { Name = Plugin.LADDER_VIEW, Area = PanelArea.Side, TypeName = "LadderPanel" },
            new Entry { Name = Plugin.MARKET_DEPTH, Area = PanelArea.Bottom, TypeName = "MarketDepthPanel" },
        };

        /// <summary>
        /// The panels whose files are in the build.
        /// </summary>
        public static Entry[] Built => All.Where(e => e.Type != null).ToArray();

        public static Entry Find(string name) => All.FirstOrDefault(e => e.Name == name && e.Type != null);
    }
}
