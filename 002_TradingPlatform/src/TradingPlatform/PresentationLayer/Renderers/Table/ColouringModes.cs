namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum ColouringModes
    {
    }
}
