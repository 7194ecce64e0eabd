// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Native
{
    /// <summary>How a localized text is cased.</summary>
    public enum NativeTextFormat
    {
        None,
        Capitalize,
    }
}
