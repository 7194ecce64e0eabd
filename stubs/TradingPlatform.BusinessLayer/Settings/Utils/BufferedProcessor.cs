// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Threading;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// Takes items from any thread and processes them one by one, in the order they were pushed,
    /// on a thread of its own; the thread starts with Start or with the first item, and Stop ends it.
    /// </summary>
    public abstract class BufferedProcessor<T>
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly object sync = new object();
        private Thread thread;
        private bool running;
        private bool stopped;

        public void Start()
        {
            lock (this.sync)
            {
                this.stopped = false;
                if (this.running)
                    return;
                this.running = true;
                this.thread = new Thread(this.Run) { IsBackground = true, Name = this.GetType().Name };
                this.thread.Start();
            }
        }

        /// <summary>
        /// Stops taking items; those still waiting are dropped.
        /// </summary>
        public void Stop()
        {
            lock (this.sync)
            {
                this.running = false;
                this.stopped = true;
                this.queue.Clear();
                Monitor.PulseAll(this.sync);
            }
        }

        public void Push(T item)
        {
            lock (this.sync)
            {
                if (this.stopped)
                    return;
                if (!this.running)
                    this.Start();
                this.queue.Enqueue(item);
                Monitor.Pulse(this.sync);
            }
        }

        protected abstract void Process(T subject);

        private void Run()
        {
            while (true)
            {
                T item;
                lock (this.sync)
                {
                    while (this.running && this.queue.Count == 0)
                        Monitor.Wait(this.sync);
                    if (!this.running)
                        return;
                    item = this.queue.Dequeue();
                }
                this.Process(item);
            }
        }
    }
}
