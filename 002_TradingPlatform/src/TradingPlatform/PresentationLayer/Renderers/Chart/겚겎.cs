namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public static class 겚겎
    {
    }
}
