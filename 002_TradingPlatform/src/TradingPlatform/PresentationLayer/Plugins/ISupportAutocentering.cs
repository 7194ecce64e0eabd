/*
 * Contract for an object that can center itself with one call.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISupportAutocentering
    {
        void Autocenter();
    }
}
