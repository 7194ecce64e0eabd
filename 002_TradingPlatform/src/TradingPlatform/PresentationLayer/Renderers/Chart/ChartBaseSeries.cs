/*
 * An empty series: every value lookup returns 0, Count and Length are 0, and Dispose does nothing,
 * so subclasses override only the members they need.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartBaseSeries : ISeries, IDisposable
    {
        public virtual double GetValue(int index, int level)
        {
            return 0;
        }

        public virtual int Count
        {
            get
            {
                return 0;
            }
        }

        public virtual int Length
        {
            get
            {
                return 0;
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
