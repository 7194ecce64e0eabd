namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    public static class RuleNames
    {
    }
}
