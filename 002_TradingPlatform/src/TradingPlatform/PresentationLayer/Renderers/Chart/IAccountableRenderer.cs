using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A renderer that shows something of the chart's account; the chart gives it the account
    /// when it changes.
    /// </summary>
    public interface IAccountableRenderer
    {
        Account Account { get; set; }
    }
}
