// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that shows a symbol.</summary>
    public interface IInstrumentProvider
    {
        Symbol Instrument { get; set; }
    }
}
