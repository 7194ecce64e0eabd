namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum BindingBehaviour
    {
    }
}
