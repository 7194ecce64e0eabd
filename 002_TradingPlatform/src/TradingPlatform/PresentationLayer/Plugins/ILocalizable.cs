/*
 * Contract for objects that refresh their texts through a single Localize call.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ILocalizable
    {
        void Localize();
    }
}
