namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    public enum TPOPlotType
    {
    }
}
