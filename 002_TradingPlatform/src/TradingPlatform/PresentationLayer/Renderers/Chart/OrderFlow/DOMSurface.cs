namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    /// <summary>
    /// The DOM surface chart's shared contracts.
    /// </summary>
    public static class DOMSurface
    {
        /// <summary>
        /// A renderer of the DOM surface that draws by the surface's settings; the chart hands
        /// every such renderer the same settings object.
        /// </summary>
        public interface IOrderFlowRenderer
        {
            DomSurfaceSettings OrderFlowRendererSettings { get; set; }
        }
    }
}
