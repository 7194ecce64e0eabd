namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Holds keys for the general and hotkey settings groups and the hotkeys list, each equal to
    /// its name.
    /// </summary>
    public static class ToolsStrings
    {
        public const string GeneralSettingsGroup = "GeneralSettingsGroup";
        public const string HotkeysSettingsGroup = "HotkeysSettingsGroup";
        public const string HotkeysList = "HotkeysList";
    }
}
