// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>An order, position or trade of an account on a symbol.</summary>
    public interface ITradingObject
    {
        string Id { get; }

        Symbol Symbol { get; }

        Account Account { get; }

        Side Side { get; }
    }
}
