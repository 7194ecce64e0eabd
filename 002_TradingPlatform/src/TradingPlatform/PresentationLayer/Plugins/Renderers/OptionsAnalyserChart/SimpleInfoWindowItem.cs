namespace TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart
{
    public class SimpleInfoWindowItem
    {
    }
}
