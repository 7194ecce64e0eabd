namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public enum ToolbarArrow
    {
    }
}
