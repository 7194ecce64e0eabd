namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that runs a script (a strategy ...), chosen by its info.
    /// </summary>
    public abstract class ScriptInfoCustomHotkeyInformation<T> : CustomHotkeyInformation where T : ScriptInfo
    {
        protected ScriptInfoCustomHotkeyInformation(CustomHotkeysType hotkeyType) : base(hotkeyType)
        {
        }

        public T ScriptInfo { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => ScriptInfo == null;
    }
}
