/*
 * Callback contract through which an object reacts to theme changes.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IThemeChanged
    {
        void OnThemeChanged();
    }
}
