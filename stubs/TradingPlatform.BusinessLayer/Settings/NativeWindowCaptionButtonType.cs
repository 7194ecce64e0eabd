// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The caption button of a window under the mouse.</summary>
    public enum NativeWindowCaptionButtonType
    {
        Default,
        Close,
        Max,
        Min,
        Minimize,
        Fullscreen,
    }
}
