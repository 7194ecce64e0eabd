namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public class CustomizablePropertyAttribute : System.Attribute
    {
    }
}
