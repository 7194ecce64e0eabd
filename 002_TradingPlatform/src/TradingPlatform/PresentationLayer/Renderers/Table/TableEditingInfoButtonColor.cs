
/*
 * Button color roles for table editing info, with Default at zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum TableEditingInfoButtonColor
    {
        Default,

        Buy,

        Sell,

        Warning,

        Info,

        Danger
    }
}
