/*
 * Exposes whether an item is active through a read-only flag.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ICheckable
    {
        bool IsActive { get; }
    }
}
