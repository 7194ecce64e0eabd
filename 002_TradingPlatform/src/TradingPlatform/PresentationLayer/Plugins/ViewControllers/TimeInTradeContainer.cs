namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    /// <summary>
    /// The value of a time-in-trade setting: its reminders, and who to tell when one is switched on
    /// or off elsewhere.
    /// </summary>
    public class TimeInTradeContainer
    {
        public TimeInTradeItem[] TimeInTradeItems { get; set; } = new TimeInTradeItem[0];

        public Action<TimeInTradeItem> OnItemEnabilityChanged { get; set; }

        /// <summary>
        /// A container of copies of the reminders (equal to the originals), for editing apart.
        /// </summary>
        public TimeInTradeContainer Clone() => new TimeInTradeContainer
        {
            TimeInTradeItems = Array.ConvertAll(TimeInTradeItems, item => new TimeInTradeItem(item)),
            OnItemEnabilityChanged = OnItemEnabilityChanged
        };

        public void SetItemEnability(TimeInTradeItem item, bool isChecked)
        {
            foreach (var own in TimeInTradeItems)
            {
                if (own.Equals(item) && own.IsChecked != isChecked)
                {
                    own.IsChecked = isChecked;
                    OnItemEnabilityChanged?.Invoke(own);
                }
            }
        }
    }
}
