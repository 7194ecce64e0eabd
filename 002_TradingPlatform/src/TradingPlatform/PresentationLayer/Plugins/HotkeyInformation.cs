namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// One hotkey as the settings show it: its name and group and the key with modifiers that runs it.
    /// </summary>
    public class HotkeyInformation
    {
        public HotkeyInformation()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string GroupName { get; set; }

        public NativeKey Key { get; set; }

        public NativeModifierKeys Modifiers { get; set; }

        public bool Matches(NativeKey key, NativeModifierKeys modifiers) => Key != NativeKey.None && Key == key && Modifiers == modifiers;
    }
}
