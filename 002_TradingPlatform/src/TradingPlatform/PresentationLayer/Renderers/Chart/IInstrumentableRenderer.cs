using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A renderer that shows something of the chart's symbol; the chart gives it the symbol when
    /// it changes.
    /// </summary>
    public interface IInstrumentableRenderer
    {
        Symbol Instrument { get; set; }
    }
}
