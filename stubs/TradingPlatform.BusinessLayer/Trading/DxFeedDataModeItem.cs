// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The caption's sign of another data vendor.</summary>
    public class DxFeedDataModeItem
    {
        public bool Visible { get; set; }
    }
}
