// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// An object known by an id of its own.
    /// </summary>
    public interface IUniqueID
    {
    }
}
