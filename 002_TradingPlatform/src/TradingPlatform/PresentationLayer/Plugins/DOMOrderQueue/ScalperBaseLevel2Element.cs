namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    public class ScalperBaseLevel2Element
    {
    }
}
