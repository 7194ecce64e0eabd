namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    public class TextComponent
    {
    }
}
