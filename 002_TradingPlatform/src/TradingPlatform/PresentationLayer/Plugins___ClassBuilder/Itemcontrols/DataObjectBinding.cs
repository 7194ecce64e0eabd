namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    public static class DataObjectBinding
    {
    }
}
