namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// One time-in-trade reminder: for a symbol (or all), after a number of seconds in a trade whose
    /// P/L direction matches. A copy keeps the original's identity, so the two compare equal.
    /// </summary>
    public class TimeInTradeItem
    {
        private readonly Guid id;

        public TimeInTradeItem()
        {
            id = Guid.NewGuid();
            TimeInSeconds = 60;
        }

        public TimeInTradeItem(TimeInTradeItem origin)
        {
            id = origin.id;
            IsChecked = origin.IsChecked;
            Symbol = origin.Symbol;
            PLDirection = origin.PLDirection;
            TimeInSeconds = origin.TimeInSeconds;
            NeedTimeResetToNow = origin.NeedTimeResetToNow;
        }

        public bool IsChecked { get; set; }

        public Symbol Symbol { get; set; }

        public TimeInTradePlDirection PLDirection { get; set; }

        public int TimeInSeconds { get; set; }

        /// <summary>
        /// Set when the reminder was edited, so its countdown starts again from now.
        /// </summary>
        public bool NeedTimeResetToNow { get; set; }

        public override bool Equals(object obj) => obj is TimeInTradeItem other && other.id == id;

        public override int GetHashCode() => id.GetHashCode();
    }
}
