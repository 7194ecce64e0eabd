// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Native
{
    /// <summary>Mouse buttons, numbered as System.Windows.Forms.MouseButtons.</summary>
    [System.Flags]
    public enum NativeMouseButtons
    {
        None = 0,
        Left = 0x100000,
        Right = 0x200000,
        Middle = 0x400000,
    }
}
