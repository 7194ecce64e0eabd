// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that is told of each tick away from the UI thread.</summary>
    public interface IAsyncTickListener
    {
        void OnTickAsync();
    }
}
