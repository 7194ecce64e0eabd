using System.Collections.Concurrent;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers
{
  internal static class ConcurrentQueueExtensions
  {
    /// <summary>
    /// Dequeue all items
    /// </summary>
    public static void DequeueAll<T>(this ConcurrentQueue<T> queue)
    {
      // Loops until TryDequeue fails, so items enqueued while draining are removed as well.
      do
        ;
      while (queue.TryDequeue(out T _));
    }
  }
}
