/*
 * Click modes for native menus; Close is the default zero value.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeMenuClickType
    {
        Close,
        Classic,
    }
}
