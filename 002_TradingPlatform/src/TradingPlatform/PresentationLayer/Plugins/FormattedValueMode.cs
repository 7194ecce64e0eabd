namespace TradingPlatform.PresentationLayer.Plugins
{
    public class FormattedValueMode
    {
    }
}
