/*
 * Initial window size modes; ManualSize is 2, and no member has the value 1.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeWindowDefaultSizeType
    {
        ConstDefaultSize = 0,
        ManualSize = 2,
    }
}
