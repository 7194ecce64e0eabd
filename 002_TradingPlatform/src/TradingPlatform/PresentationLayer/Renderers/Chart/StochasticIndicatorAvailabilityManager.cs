using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Tells the chart's menus when the availability of its items may have changed (a licence or
    /// the connection changed): AvailabilityModified raises Modified, whose handlers rebuild what
    /// they offer.
    /// </summary>
    public sealed class StochasticIndicatorAvailabilityManager
    {
        public static StochasticIndicatorAvailabilityManager Instance { get; } = new StochasticIndicatorAvailabilityManager();

        private StochasticIndicatorAvailabilityManager()
        {
        }

        /// <summary>
        /// Raised with whether a licence update caused it.
        /// </summary>
        public event Action<bool> Modified;

        public void AvailabilityModified(bool isLicenceUpdatedEvent)
        {
            this.Modified?.Invoke(isLicenceUpdatedEvent);
        }
    }
}
