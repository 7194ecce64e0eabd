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
            public Type Type;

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
            new Entry { Name = Plugin.LADDER_VIEW, Area = PanelArea.Side, Type = typeof(LadderPanel) },
        };

        public static Entry Find(string name) => All.FirstOrDefault(e => e.Name == name);
    }
}
