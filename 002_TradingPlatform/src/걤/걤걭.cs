/*
 * A chart tool button that opens a native context menu. A left click inside its rectangle raises
 * ActiveChanged, then asks the application to open a plugin whose menu items come from
 * MenuItemsProvider. A mouse event outside the rectangle resets State.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace 걤
{
    /// <summary>
    ///     Default implementation of tool button.
    /// </summary>
    internal class 걤걭 : global::걼.걼겞
    {
        public Func<List<NativeMenuItem>> MenuItemsProvider;

        /// <summary>
        ///     Occurs when the button pressed.
        /// </summary>
        internal override event Action<global::걼.걼겞> ActiveChanged;


        public override string Text
        {
            get => base.Text;
            set
            {
                // Assigning the same non-empty text again does nothing. A real change also resets
                // State, which the base setter does not do.
                if (!string.IsNullOrEmpty(base.Text) && base.Text.Equals(value))
                    return;

                base.Text = value;
                State = global::걼.걼걥.걪겲;
            }
        }

        internal override void 걼(ChartMouseNativeEventArgs e)
        {
            if (ClientRectangle.Contains(e.Location))
            {
                // CheckMouseButton marks a non-left button as handled, so neither the event nor
                // the menu fires.
                if (!CheckMouseButton(e))
                    return;

                ActiveChanged?.Invoke(this);

                // show context menu
                var items = MenuItemsProvider?.Invoke();

                // When there is no provider, or it returns null, ActiveChanged has still fired but
                // no menu opens.
                if (items != null)
                {
                    // The menu is built with an empty array, then its Items are replaced by the
                    // provided list.
                    var arg = new ApplicationCommandOpenPlugin
                    {
                        Name = j.ll.걥(),
                        Parameters = new PluginParameters(
                            j.ll.걉(),
                            new NativeContextMenu(
                                Array.Empty<NativeMenuItem>()
                            ) { Items = items }
                        )
                    };

                    Application.Instance.SendCommand(arg);
                }
            }
            else
            {
                State = global::걼.걼걥.걪겲;
            }
        }
    }
}
