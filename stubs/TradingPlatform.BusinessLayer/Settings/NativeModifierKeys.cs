// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Modifier keys, numbered as the modifier bits of System.Windows.Forms.Keys.</summary>
    [System.Flags]
    public enum NativeModifierKeys
    {
        None = 0,
        Shift = 0x10000,
        Control = 0x20000,
        Ctrl = Control,
        Alt = 0x40000,
        Alternate = Alt,
    }
}
