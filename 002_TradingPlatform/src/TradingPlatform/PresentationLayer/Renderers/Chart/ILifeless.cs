/*
 * Lets holders ask whether an object is alive through a read-only IsAlive flag.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ILifeless
    {
        bool IsAlive { get; }
    }
}
