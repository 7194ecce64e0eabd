namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum ColoringType
    {
    }
}
