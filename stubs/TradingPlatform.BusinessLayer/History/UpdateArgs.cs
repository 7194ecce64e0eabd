// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Passed to Indicator.OnUpdate for each bar of the history and each new trade.</summary>
    public class UpdateArgs
    {
        internal UpdateArgs()
        {
        }
    }
}
