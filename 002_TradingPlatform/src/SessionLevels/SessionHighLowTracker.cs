using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace SessionLevels
{
    /// <summary>
    /// High and low levels of the current trading session
    /// </summary>
    internal sealed class SessionHighLowTracker : IDisposable
    {
        #region Properties
        /// <summary>
        /// No bars of the session were processed yet
        /// </summary>
        public bool NoData { get; private set; } = true;
        /// <summary>
        /// Calculation enabled
        /// </summary>
        public bool Enable { get; set; }
        /// <summary>
        /// Symbol
        /// </summary>
        public Symbol Symbol { get; set; }
        /// <summary>
        /// SessionsContainer
        /// </summary>
        public ISessionsContainer SessionsContainer { get; set; }
        /// <summary>
        /// Type of history that would be loaded from data provider
        /// </summary>
        public ChartHistoryType HistoryType { get; set; } = ChartHistoryType.Default;
        /// <summary>
        /// High
        /// </summary>
        public double CurrentHigh { get; private set; }
        /// <summary>
        /// low
        /// </summary>
        public double CurrentLow { get; private set; }
        #endregion

        #region Fields
        HistoricalData historicalData; //Bars container
        ISession session; //Session visualized on chart
        #endregion


        #region Constructors
        public SessionHighLowTracker()
        {
            // Repeats the property initializers so both start values hold regardless of
            // initializer order.
            HistoryType = ChartHistoryType.Default;
            NoData = true;
        }
        #endregion



        #region Methods
        
        /// <summary>
        /// Reloads the current session and its history
        /// </summary>
        public void Refresh()
        {
            //Clear data and unsubscribe HistoricalData events
            Reset();

            // Reset already ran, so a disabled tracker reports NoData with cleared levels.
            if (!Enable)
                return;

            if (Symbol == null)
                return;

            try
            {
                //Get sessions
                var sessionContainer = SessionsContainer ?? Symbol.FindSessionsContainer();
                // Without sessions the tracker stays reset with NoData true.
                if (sessionContainer == null)
                    return;

                //Get current session
                session = sessionContainer.GetSessionForDate(Core.Instance.TimeUtils.DateTimeUtcNow);
                if (session == null)
                    return;

                //Request history from current session time
                DateTime startDate = Core.Instance.TimeUtils.DateTimeUtcNow.Date; //Beginning of day

                // When close is later than open the session lies within one UTC day, so it starts
                // today at OpenTime.
                if (session.CloseTime > session.OpenTime)
                    startDate = Core.Instance.TimeUtils.DateTimeUtcNow.Date + session.OpenTime;
                else
                {
                    // An overnight session (close not after open) that would start later today
                    // began yesterday; e.g. open 22:00, now 03:00 gives yesterday 22:00.
                    startDate = Core.Instance.TimeUtils.DateTimeUtcNow.Date + session.OpenTime;
                    if (startDate > Core.Instance.TimeUtils.DateTimeUtcNow)
                        startDate -= TimeSpan.FromDays(1);
                }

                Period interval;
                //Create bars aggregation by 1 sec, 1 min or 1 hour interval
                if (session.OpenTime.Seconds != 0 || session.CloseTime.Seconds != 0)
                    interval = Period.SECOND1;
                else if (session.OpenTime.Minutes != 0 || session.CloseTime.Minutes != 0 || (Symbol != null && Symbol.Connection != null && Symbol.Connection.VendorName == Strings.AmpFuturesVendorName))
                    interval = Period.MIN1;
                else
                    interval = Period.HOUR1;

                //Determine history type to load:
                TradingPlatform.BusinessLayer.HistoryType historyType;
                // Default defers to the symbol's own history type.
                if (HistoryType == ChartHistoryType.Default)
                    historyType = Symbol.HistoryType;
                else historyType = (TradingPlatform.BusinessLayer.HistoryType)HistoryType;

                //Request history
                historicalData = Symbol.GetHistory(new HistoryRequestParameters
                {
                    Aggregation = new HistoryAggregationTime(interval),
                    HistoryType = historyType,
                    Period = interval,
                    FromTime = startDate,
                });
                // Subscribed after the request so bars arriving during the load below are also
                // applied; ApplyBar is idempotent for repeats.
                historicalData.NewHistoryItem += OnNewHistoryItem;
                historicalData.HistoryItemUpdated += OnHistoryItemUpdated;

                //Add loaded history items on session boundary
                //...that is needed when new bar is created by data provider
                foreach (HistoryItemBar bar in historicalData)
                    if (session.ContainsTime(bar.TimeLeft.TimeOfDay))
                        ApplyBar(bar);
            }
            catch (Exception ex)
            {
                // Failures during loading are logged rather than thrown, leaving whatever state
                // was set before the error.
                Core.Instance.Loggers.Log(ex);
            }
        }
        /// <summary>
        /// Reloads when there is no session, clears data when the session is over
        /// </summary>
        public void CheckSession()
        {
            //i.e. session is ended - refresh session
            if (session == null)
            {
                // Refresh clears and reloads; with Enable false or no Symbol it leaves session
                // null, so each check retries.
                Refresh();
                return;
            }

            //Clear data if time is no longer in the session
            if (!session.ContainsTime(Core.Instance.TimeUtils.DateTimeUtcNow.TimeOfDay))
                Reset();
        }
        public void Dispose()
        {
            Unsubscribe();
        }

        /// <summary>
        /// Resets current level and unsubscribes HistoricalData events handler
        /// </summary>
        private void Reset()
        {
            NoData = true;
            // Start values sit outside any real price so the first applied bar sets both levels;
            // the decimal limits are about ±7.9e28.
            CurrentHigh = (double)decimal.MinValue;
            CurrentLow = (double)decimal.MaxValue;

            // Clearing the session makes the next CheckSession reload through Refresh.
            session = null;
            Unsubscribe();
        }

        /// <summary>
        /// Updates High and Low levels for bars on unextended hours
        /// </summary>
        /// <param name="bar"></param>
        private void ApplyBar(HistoryItemBar bar)
        {
            // Only widens the range, so a bar applied twice or updated again never narrows the
            // levels.
            CurrentHigh = Math.Max(bar.High, CurrentHigh);
            CurrentLow = Math.Min(bar.Low, CurrentLow);
            NoData = false;
        }

        /// <summary>
        /// Unsubscribes historical data events
        /// </summary>
        private void Unsubscribe()
        {
            // Null after Reset or Dispose, so repeated calls do nothing.
            if (historicalData != null)
            {
                historicalData.NewHistoryItem -= OnNewHistoryItem;
                historicalData.HistoryItemUpdated -= OnHistoryItemUpdated;
                // Disposed after unsubscribing so no handler runs on a released container.
                historicalData.Dispose();
                historicalData = null;
            }
        }

        /// <summary>
        /// Receives new bar on each tick and calculates high-low levels
        /// for unextended trading hours
        /// </summary>
        private void OnNewHistoryItem(object sender, HistoryEventArgs e)
        {
            // Only bars carry High and Low; other history items are ignored.
            if (!(e.HistoryItem is HistoryItemBar bar))
                return;

            //Check if bar market session is not extended
            if (!session.ContainsTime(bar.TimeLeft.TimeOfDay))
                return;

            ApplyBar(bar);
        }
        /// <summary>
        /// Refreshes history bar and recalculates high-low levels for unextended trading hours
        /// </summary>
        private void OnHistoryItemUpdated(object sender, HistoryEventArgs e)
        {
            if (!(e.HistoryItem is HistoryItemBar bar))
                return;

            //Check if bar market session is not extended
            if (!session.ContainsTime(bar.TimeRight.TimeOfDay))
                return;

            //Recalculate this bar high-low
            ApplyBar(bar);

        }
        #endregion



    }
}
