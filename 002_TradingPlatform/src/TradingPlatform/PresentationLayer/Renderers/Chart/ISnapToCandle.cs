/*
 * Applies a snap mode, on or off, given as a bool.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ISnapToCandle
    {
        void ApplyNewSnapMode(bool useSnap);
    }
}
