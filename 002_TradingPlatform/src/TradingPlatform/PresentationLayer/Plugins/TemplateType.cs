namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum TemplateType
    {
    }
}
