/*
 * A settings button that opens a 70×30 plugin popup just below itself. The popup gets the setting
 * item and a callback for settings changes. The click sets IsPluginActive, which sets State. When
 * the plugin is created, CommandCallback stores it and subscribes to its window's visibility
 * change. The next visibility change clears the active flag and unsubscribes. Settings changes
 * reported by the plugin are forwarded to ContextMenuSettingsChanged subscribers.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걤
{
    /// <summary>
    ///     Implementation of settings tool button
    /// </summary>
    internal class 걤걹 : global::걼.걼겞
    {
        internal Func<SettingItem> SettingItemProvider;
        private Action<object> contextMenuSettingsChanged;
        private IPlugin plugin;

        /// <summary>
        /// The event uses explicit accessors over a private delegate, so Callback(object) can
        /// invoke it directly.
        /// </summary>
        internal event Action<object> ContextMenuSettingsChanged
        {
            add => contextMenuSettingsChanged += value;
            remove => contextMenuSettingsChanged -= value;
        }

        internal Chart Chart { get; set; }

        private bool IsPluginActive
        {
            get => isPluginActive;
            set
            {
                isPluginActive = value;
                // State always follows this flag: one value while the popup is open, another after
                // it closes.
                State = value ? global::걼.걼걥.걪걡 : global::걼.걼걥.걪겲;
            }
        }

        private bool isPluginActive;

        internal override void 걼(ChartMouseNativeEventArgs e)
        {
            if (ClientRectangle.Contains(e.Location))
            {
                if (!CheckMouseButton(e))
                    return;

                // Example: a rectangle at (100,10) with width 30 gives Y = 35 and X = 100 + (15 −
                // 35) = 80. The 70-wide popup then spans 80–150, centred on the button's middle at
                // 115.
                var screenPoint = ClientRectangle.Location;

                // Without a Chart, client coordinates are used unchanged.
                if (Chart != null)
                    screenPoint = Chart.PointToScreen(screenPoint.X, screenPoint.Y);

                screenPoint.Y += 25;
                screenPoint.X += (int)(ClientRectangle.Width / 2.0 - 35.0);

                IsPluginActive = true;

                // show context menu
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.걳걱(),
                    Parameters = new PluginParameters()
                        .Add(j.ll.겕겥(), new System.Drawing.Size(70, 30))
                        .Add(j.ll.겵(), screenPoint)
                        .Add(j.ll.걉(), SettingItemProvider?.Invoke())
                        .Add(j.ll.걼겓(), new Action<object>(Callback)),
                    CommandCallback = new Action<IPlugin>(Callback)
                });
            }
            else
            {
                IsPluginActive = false;
            }
        }

        /// <summary>
        /// Runs on the first visibility change of the plugin window after creation. Unsubscribing
        /// means each opened plugin clears the flag only once.
        /// </summary>
        private void Callback(INativeWindow hostWindow)
        {
            IsPluginActive = false;
            plugin.Window.VisibleChangedNative -= Callback;
        }

        internal override void 겅(ChartMouseNativeEventArgs e)
        {
            // While the popup is open, base handling of this event is skipped.
            if (!IsPluginActive)
                base.겅(e);
        }

        private void Callback(object customObject)
        {
            contextMenuSettingsChanged?.Invoke(customObject);
        }

        /// <summary>
        /// Stores the created plugin so the visibility handler can later unsubscribe from its
        /// window.
        /// </summary>
        private void Callback(IPlugin plugin)
        {
            this.plugin = plugin;
            this.plugin.Window.VisibleChangedNative += Callback;
        }
    }
}
