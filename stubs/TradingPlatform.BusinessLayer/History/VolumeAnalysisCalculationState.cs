// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum VolumeAnalysisCalculationState
    {
        None = 0,
        Preparing = 2,
        Processing = 4,
        Completed = 16,
        Finished = Completed,
        Done = Completed,
        Error = 32
    }
}
