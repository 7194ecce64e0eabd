using System.Collections.Concurrent;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    /// <summary>
    /// ConcurrentQueue of .NET Framework 4.8 has no Clear; the ladder's animation queue is
    /// emptied with this one.
    /// </summary>
    internal static class ConcurrentQueueExtensions
    {
        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            while (queue.TryDequeue(out _))
            {
            }
        }
    }
}
