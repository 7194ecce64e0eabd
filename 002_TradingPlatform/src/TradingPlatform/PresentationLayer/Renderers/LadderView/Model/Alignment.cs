namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    public class Alignment
    {
    }
}
