namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public interface ISupportAutoSizeColumns
    {
    }
}
