namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that runs a strategy.
    /// </summary>
    public class RunStrategyCustomHotkeyInformation : ScriptInfoCustomHotkeyInformation<StrategyInfo>
    {
        public RunStrategyCustomHotkeyInformation() : base(CustomHotkeysType.RunStrategy)
        {
        }
    }
}
