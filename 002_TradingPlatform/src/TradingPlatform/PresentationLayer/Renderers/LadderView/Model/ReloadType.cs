namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    public enum ReloadType
    {
    }
}
