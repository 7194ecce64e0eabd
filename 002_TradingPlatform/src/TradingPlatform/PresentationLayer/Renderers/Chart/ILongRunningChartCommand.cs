/*
 * Chart command whose execution can be cancelled with a reason; the cancel call returns a bool.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface ILongRunningChartCommand : IChartCommand
    {
        bool CancelExecuting(CancelReason reason);
    }
}
