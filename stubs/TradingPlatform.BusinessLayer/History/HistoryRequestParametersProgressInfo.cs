// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>How far a history request has loaded, in percent; the history sets it while it reads the rows.</summary>
    public class HistoryRequestParametersProgressInfo
    {
        public float ProgressValue { get; internal set; }
    }
}
