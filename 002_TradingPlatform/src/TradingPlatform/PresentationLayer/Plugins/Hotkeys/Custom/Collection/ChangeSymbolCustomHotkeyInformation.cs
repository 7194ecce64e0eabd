namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that switches the active screen to a symbol.
    /// </summary>
    public class ChangeSymbolCustomHotkeyInformation : CustomHotkeyInformation
    {
        public ChangeSymbolCustomHotkeyInformation() : base(CustomHotkeysType.ChangeSymbol)
        {
        }

        public Symbol Symbol { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => Symbol == null;
    }
}
