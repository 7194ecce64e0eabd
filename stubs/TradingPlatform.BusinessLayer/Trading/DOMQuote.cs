// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A whole book at once; the stand-in connection sends the book as single changes (Level2Quote) only.</summary>
    public class DOMQuote : MessageQuote
    {
        private DOMQuote()
            : base(null, default)
        {
        }
    }
}
