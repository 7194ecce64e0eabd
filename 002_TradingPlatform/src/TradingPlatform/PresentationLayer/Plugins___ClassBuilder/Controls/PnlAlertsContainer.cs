namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Controls
{
    using System;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// The value of a P/L alerts setting: its alerts, and who to tell when one is switched on or off
    /// elsewhere.
    /// </summary>
    public class PnlAlertsContainer
    {
        public PnlAlertItem[] PnlAlerts { get; set; } = new PnlAlertItem[0];

        public Action<PnlAlertItem> OnAlertEnabilityChanged { get; set; }

        /// <summary>
        /// A container with copies of the alerts, so editing them leaves this one as it is.
        /// </summary>
        public PnlAlertsContainer Clone() => new PnlAlertsContainer
        {
            PnlAlerts = PnlAlerts.Select(alert => new PnlAlertItem(alert)).ToArray()
        };
    }
}
