/*
 * Runs one long-running task that, about every 10 ms, asks each registered BufferedGraphic to
 * render if it needs to. Graphics are added and removed under a lock on the list, and Dispose
 * stops the loop by cancelling its token. A second Start before Dispose does nothing.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    sealed class BufferedGraphicRenderingThread : IDisposable
    {
        private readonly List<BufferedGraphic> _graphics;
        /// <summary>
        /// Null until Start runs and again after Dispose, so its presence marks the loop as
        /// running.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        public int Count 
        {
            get { return _graphics.Count; }
        }

        public BufferedGraphicRenderingThread()
        {
            this._graphics = new List<BufferedGraphic>();
        }

        /// <summary>
        /// Create Thread and RenderingProcessIfNeeded is called in loop
        /// </summary>
        public void Start()
        {
            if (this._tokenSource != null) return;
            this._tokenSource = new CancellationTokenSource();
            var cancelToken = this._tokenSource.Token;
            // LongRunning hints to the scheduler that the endless loop should get its own thread
            // rather than hold a pool thread.
            Task.Factory.StartNew(() => this.RenderingProcessIfNeeded(cancelToken), cancelToken,
                TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        public void Dispose()
        {
            if (this._tokenSource == null) return;
            this._tokenSource.Cancel();
            this._tokenSource.Dispose();
            this._tokenSource = null;
        }

        public void AddBufferedGraphic(BufferedGraphic graphic)
        {
            lock (_graphics)
            {
                _graphics.Add(graphic);
            }
        }

        public void RemoveBufferedGraphic(BufferedGraphic graphic)
        {
            lock (_graphics)
            {
                _graphics.Remove(graphic);
            }
        }

        /// <summary>
        /// Every exception is caught so that one failing graphic does not end the loop. The token
        /// is checked before each graphic, so cancellation stops the loop partway through a pass.
        /// </summary>
        private void RenderingProcessIfNeeded(CancellationToken cancelToken)
        {
            while (!cancelToken.IsCancellationRequested)
            {
                try
                {
                    for (int graphicIndex = 0; graphicIndex < _graphics.Count; graphicIndex++)
                    {
                        if (cancelToken.IsCancellationRequested) return;
                        _graphics[graphicIndex].RequestRender();
                    }

                    // The pause between passes limits how often each graphic is polled.
                    Thread.Sleep(10);
                }
                catch (Exception) { }
            }
        }
    }
}
