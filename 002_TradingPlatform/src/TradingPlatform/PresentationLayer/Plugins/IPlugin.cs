/*
 * Core plugin contract. It combines the disposal, localization, named events, shared properties,
 * theme, connection-state, customization and rollover interfaces with identity, sizing, parent and
 * window links. Its lifecycle calls are Initialize, Populate with optional parameters, an
 * OnAsyncTimer hook and Close. Close takes a success callback and a closing context and returns a
 * bool.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IPlugin
        : IDisposable,
            ILocalizable,
            IPluginEvents,
            ISharedProperties,
            IThemeChanged,
            IConnectionStateDependent,
            ICustomizable,
            IAbleToRollover
    {
        PluginInfo PluginInfo { get; set; }

        string Name { get; }

        string Marker { get; set; }

        string ID { get; set; }

        Size DefaultSize { get; }

        bool ChildMode { get; set; }

        bool FullScreenMode { get; set; }

        IPlugin ParentPlugin { get; set; }

        Size UnitSize { get; set; }
        INativeWindow Window { get; set; }

        /// <summary>
        /// BeforeDispose passes the concrete Plugin type rather than IPlugin.
        /// </summary>
        event Action<Plugin> BeforeDispose;

        void Initialize();

        void Populate(PluginParameters args = null);

        void OnAsyncTimer();

        bool Locked { get; set; }

        void UpdateSettings();

        void DoDragDrop(object[] data);

        void OnKeyDown(NativeKeyEventArgs KeyEventArgs);

        bool Close(Action onSuccess, PluginClosingContext context = PluginClosingContext.Unknown);
    }
}
