namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public static class InfoWindowFonts
    {
    }
}
