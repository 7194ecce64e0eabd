/*
 * Names three value formatting modes, with Default as the zero value.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum FormattedValueMode
    {
        Default,
        RoundTo,
        Abbreviate,
    }
}
