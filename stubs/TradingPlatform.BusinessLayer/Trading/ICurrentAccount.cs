// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that has an account chosen (a screen).</summary>
    public interface ICurrentAccount
    {
        Account CurrentAccount { get; }
    }
}
