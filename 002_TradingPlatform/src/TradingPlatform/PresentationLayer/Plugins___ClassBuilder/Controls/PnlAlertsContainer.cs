namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Controls
{
    public class PnlAlertsContainer
    {
    }
}
