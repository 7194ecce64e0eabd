namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererGenericSimulationItem
    {
    }
}
