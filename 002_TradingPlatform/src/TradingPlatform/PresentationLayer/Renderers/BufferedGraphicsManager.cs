namespace TradingPlatform.PresentationLayer.Renderers
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Controls BufferedGraphics rendering processes, switchs on new threads whether needed, switchs them off when are not needed
    /// </summary>
    sealed class BufferedGraphicsManager
    {
        /// <summary>
        /// Caps the total thread count, including the default and low-priority threads. That leaves
        /// up to 8 high-priority threads.
        /// </summary>
        private const uint DefaultAndHighPriorityMaximumAvailableThreadsCount = 10;
        private readonly List<BufferedGraphicRenderingThread> _availableThreads;

        /// <summary>
        /// Create RenderingThreads for Default and LowPriority  
        /// </summary>
        public BufferedGraphicsManager()
        {
            // Index 0 serves Default graphics and index 1 serves LowPriority graphics. Both live
            // for the life of the manager.
            _availableThreads = new List<BufferedGraphicRenderingThread>
            {
                new BufferedGraphicRenderingThread(), 
                new BufferedGraphicRenderingThread()
            };
            _availableThreads.ForEach(t => t.Start());
        }

        /// <summary>
        /// Add BufferedGraphic to selected Rendering Thread
        /// </summary>
        /// <param name="graphic"></param>
        public void AddBufferedGraphic(BufferedGraphic graphic)
        {
            lock(_availableThreads)
            {
                switch (graphic.RequiredThreadType)
                {
                    case BufferedGraphicRequiredThreadType.Default:
                        _availableThreads[0].AddBufferedGraphic(graphic);
                        break;
                    case BufferedGraphicRequiredThreadType.LowPriority:
                        _availableThreads[1].AddBufferedGraphic(graphic);
                        break;
                    default:
                        // Every other thread type goes to a high-priority thread, which may be
                        // newly created.
                        var thread = this.GetThreadWithHighPriority();
                        thread.AddBufferedGraphic(graphic);
                        break;
                }
            }
        }

        /// <summary>
        /// Remove BufferedGraphic from all Rendering Threads
        /// </summary>
        /// <param name="graphic"></param>
        public void RemoveBufferedGraphic(BufferedGraphic graphic)
        {
            lock(_availableThreads)
            {
                List<BufferedGraphicRenderingThread> unusedThreads = new List<BufferedGraphicRenderingThread>();
                foreach (BufferedGraphicRenderingThread thread in _availableThreads)
                {
                    thread.RemoveBufferedGraphic(graphic);
                    // Only high-priority threads (index above 1) are stopped and dropped once they
                    // become empty. The first two stay running.
                    if (thread.Count == 0 && _availableThreads.IndexOf(thread) > 1)
                    {
                        unusedThreads.Add(thread);
                        thread.Dispose();
                    }
                }
                // Removal happens after the loop, because changing the list while iterating it
                // would throw.
                foreach (BufferedGraphicRenderingThread unusedThread in unusedThreads) _availableThreads.Remove(unusedThread);
            }
        }

        /// <summary>
        /// Creates a new thread while below the limit, otherwise returns the high priority thread with the fewest BufferedGraphics
        /// </summary>
        /// <returns></returns>
        private BufferedGraphicRenderingThread GetThreadWithHighPriority()
        {
            // Below the cap, each high-priority graphic gets a fresh thread of its own.
            if (_availableThreads.Count < DefaultAndHighPriorityMaximumAvailableThreadsCount)
            {
                BufferedGraphicRenderingThread thread = new BufferedGraphicRenderingThread();
                thread.Start();
                _availableThreads.Add(thread);
                return thread;
            }

            // At the cap, threads are shared: the least loaded thread among those after the first
            // two is chosen.
            var result = _availableThreads.
                Skip(2).
                Aggregate((a, b) => a.Count < b.Count ? a : b);
            return result;
        }
    }
}
