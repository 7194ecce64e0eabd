/*
 * Holds a custom hotkey that places an order request prepared in advance; it reports its own
 * settings and counts as incomplete while no request is set.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that places an order made in advance.
    /// </summary>
    public class PlaceOrderCustomHotkeyInformation : CustomHotkeyInformation
    {
        /// <summary>
        /// The caller chooses the hotkey type; the base constructor stores it and turns the hotkey
        /// on.
        /// </summary>
        public PlaceOrderCustomHotkeyInformation(CustomHotkeysType hotkeyType) : base(hotkeyType)
        {
        }

        public OrderRequestParameters PlaceOrderRequest { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => PlaceOrderRequest == null;
    }
}
