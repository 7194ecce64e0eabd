namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that adds an indicator, chosen by its info, to the active chart.
    /// </summary>
    public class AddIndicatorCustomHotkeyInformation : ScriptInfoCustomHotkeyInformation<IndicatorInfo>
    {
        public AddIndicatorCustomHotkeyInformation() : base(CustomHotkeysType.AddIndicator)
        {
        }
    }
}
