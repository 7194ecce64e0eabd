/*
 * Three product types: General, which is the zero default, Intraday and Delivery.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Reflection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum ProductType
    {
        General,
        Intraday,
        Delivery,
    }
}
