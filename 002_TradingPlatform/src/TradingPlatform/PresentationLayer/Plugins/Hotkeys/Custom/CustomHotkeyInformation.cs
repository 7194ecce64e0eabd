namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom
{
    /// <summary>
    /// A hotkey that the user makes (open a plugin, place an order ...): its type, name, whether it
    /// is on, and its own settings.
    /// </summary>
    public abstract class CustomHotkeyInformation : HotkeyInformation
    {
        protected CustomHotkeyInformation(CustomHotkeysType hotkeyType)
        {
            HotkeyType = hotkeyType;
            IsActive = true;
        }

        public CustomHotkeysType HotkeyType { get; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Whether the hotkey has settings of its own that its row shows.
        /// </summary>
        public virtual bool HasSettings => false;

        /// <summary>
        /// True while the hotkey's settings are incomplete, so it cannot run.
        /// </summary>
        public virtual bool HasErrors => false;
    }
}
