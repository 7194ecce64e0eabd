namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    public static class PublicLocalizationKeys
    {
    }
}
