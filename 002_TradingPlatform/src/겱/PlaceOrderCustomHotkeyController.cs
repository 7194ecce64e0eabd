/*
 * A hotkey row whose settings button opens an order-entry plugin to edit the hotkey's
 * PlaceOrderRequest. The edited parameters come back through a callback, are wrapped in new
 * PlaceOrderRequestParameters and stored on the hotkey information, and then the warning is
 * refreshed.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;

namespace 겱
{
    internal class PlaceOrderCustomHotkeyController : 걤.CustomHotkeyItemViewController
    {
        private readonly PlaceOrderCustomHotkeyInformation placeOrderInformation;

        public PlaceOrderCustomHotkeyController(IHtmlBindable bindedObject, PlaceOrderCustomHotkeyInformation hotkeyInformation, string parentId = null)
            : base(bindedObject, hotkeyInformation, j.ll.걬겘(), parentId)
        {
            placeOrderInformation = hotkeyInformation;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // This runs after base.OnPopulate, so the button ends up enabled whatever the base
            // set.
            settingsButton.Enabled = true;
        }

        protected override void OnSettingsButtonClick(object sender, EventArgs e)
        {
            // The plugin receives the current request, plus OnOrderRequestReceived as an
            // Action<OrderRequestParameters> through which it reports the result.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = j.ll.걩걨(),
                Marker = ElementId,
                Parameters = new PluginParameters()
                    .Add(j.ll.걩겒(), placeOrderInformation.PlaceOrderRequest)
                    .Add(j.ll.걪걼(), new Action<OrderRequestParameters>(OnOrderRequestReceived))
            });
        }

        private void OnOrderRequestReceived(OrderRequestParameters parameters)
        {
            // A new PlaceOrderRequestParameters is built from the returned values instead of
            // storing them as they are.
            placeOrderInformation.PlaceOrderRequest = new PlaceOrderRequestParameters(parameters);
            UpdateWarning();
        }
    }
}
