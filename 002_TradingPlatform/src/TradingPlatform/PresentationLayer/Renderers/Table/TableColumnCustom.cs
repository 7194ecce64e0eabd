namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class TableColumnCustom
    {
    }
}
