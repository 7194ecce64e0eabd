namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// The badge of a panel whose connection only simulates trading; hidden until the panel is
    /// simulated.
    /// </summary>
    internal class ToolBarRendererGenericSimulationItem : ToolBarRendererWarningBadgeItem
    {
        public ToolBarRendererGenericSimulationItem()
        {
            Visible = false;
        }
    }
}
