namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// How the custom colouring fills a cluster: one solid colour, or a colour graded by the value.
    /// </summary>
    public enum CustomColoringMode
    {
        Solid,
        Gradient
    }
}
