namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class FontFamilyNames
    {
    }
}
