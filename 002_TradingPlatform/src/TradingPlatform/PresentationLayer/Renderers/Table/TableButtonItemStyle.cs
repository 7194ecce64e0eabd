namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class TableButtonItemStyle
    {
    }
}
