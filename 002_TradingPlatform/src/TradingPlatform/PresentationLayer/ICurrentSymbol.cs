namespace TradingPlatform.PresentationLayer
{
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Something that shows one symbol, which linked panels follow.
    /// </summary>
    public interface ICurrentSymbol
    {
        Symbol CurrentSymbol { get; set; }
    }
}
