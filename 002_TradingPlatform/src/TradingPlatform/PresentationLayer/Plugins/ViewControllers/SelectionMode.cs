/*
 * Whether a view controller selects one item or several.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public enum SelectionMode
    {
        SingleSelect,
        MultiSelect
    }
}
