namespace TradingPlatform.PresentationLayer.Exporting
{
    public class ColumnValueType
    {
    }
}
