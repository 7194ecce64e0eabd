namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public class AllowedResult
    {
    }
}
