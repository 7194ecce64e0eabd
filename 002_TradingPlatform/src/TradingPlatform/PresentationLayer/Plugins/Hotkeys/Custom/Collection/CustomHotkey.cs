namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    /// <summary>
    /// A custom hotkey in a container: its information.
    /// </summary>
    public class CustomHotkey
    {
        public CustomHotkey(CustomHotkeyInformation customHotkeyInfo)
        {
            CustomHotkeyInfo = customHotkeyInfo;
        }

        public CustomHotkeyInformation CustomHotkeyInfo { get; }
    }
}
