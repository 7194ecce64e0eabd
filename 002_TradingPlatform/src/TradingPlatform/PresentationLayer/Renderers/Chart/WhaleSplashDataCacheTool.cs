/*
 * Links a rectangle drawing to a strategy found by name and created in the constructor.
 * ApplySettings turns the rectangle's two corners into time and price bounds and passes them to
 * the strategy with the symbol, account, period, percentage and side. RunStrategy and StopStrategy
 * start or stop it on background tasks. Log and settings events keep a rolling list of the last
 * ten log entries and mirror the strategy's percentage and side into this object, where changes
 * raise events. Dispose detaches the handlers and stops and deletes the strategy in the
 * background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class WhaleSplashDataCacheTool : RectangleDataCacheTool
    {
        private string strategyName = j.ll.걥것();
        /// <summary>
        /// Holds at most ten entries, trimmed by InitializeStrategy and OnStrategyNewLog.
        /// </summary>
        private List<StrategyLoggerEvent> logEntries = new List<StrategyLoggerEvent>();
        private Strategy strategy;
        /// <summary>
        /// When true, OnStrategySettingsChanged returns without reading anything.
        /// </summary>
        private bool isUpdatingSettings;
        private int currentBtcPercentage;
        private int side;

        public override DrawingType Type => DrawingType.WhaleSplash;

        public string StrategyName
        {
            get
            {
                return strategyName;
            }
            private set
            {
                strategyName = value;
            }
        }

        public Strategy whaleSplashStrategy
        {
            get
            {
                return strategy;
            }
            private set
            {
                strategy = value;
            }
        }

        public event Action BTCPercentageChanged;

        public override bool SupportGlobalAvailability => false;

        public List<StrategyLoggerEvent> Logs
        {
            get
            {
                return logEntries;
            }
            private set
            {
                logEntries = value;
            }
        }

        public int BTCPercentage
        {
            get
            {
                return currentBtcPercentage;
            }
            set
            {
                // BTCPercentageChanged fires only on a real change, so repeating the same value
                // raises no event.
                if (currentBtcPercentage != value)
                {
                    currentBtcPercentage = value;
                    BTCPercentageChanged?.Invoke();
                }
            }
        }

        public int Side
        {
            get
            {
                return side;
            }
            set
            {
                // Unlike BTCPercentage, SideChanged fires on every assignment, even when the value
                // is the same.
                this.side = value;
                this.SideChanged?.Invoke();
            }
        }

        public event Action SideChanged;

        public WhaleSplashDataCacheTool()
        {
            // If no strategy with this name is registered, the strategy stays null, and
            // ApplySettings, RunStrategy and StopStrategy then do nothing.
            StrategyInfo strategyInfo = Core.Instance.Strategies.All.FirstOrDefault((StrategyInfo a) => a.Name == StrategyName);
            if (strategyInfo != null)
            {
                whaleSplashStrategy = Core.Instance.Strategies.CreateStrategy(strategyInfo);
                InitializeStrategy();
            }
        }

        public void ApplySettings(Symbol symbol, Account account, Period period, int btcPercentage)
        {
            if (whaleSplashStrategy != null)
            {
                try
                {
                    List<SettingItem> list = new List<SettingItem>();
                    // Each point holds time ticks at index 0 and price at index 1. Min and max
                    // make the order of the corners irrelevant: points at ticks 200 and 100 give a
                    // range from 100 to 200. Two points must exist.
                    long fromTicks = Math.Min((long)Points[0][0], (long)Points[1][0]);
                    long toTicks = Math.Max((long)Points[0][0], (long)Points[1][0]);
                    double minPrice = Math.Min(Points[0][1], Points[1][1]);
                    double maxPrice = Math.Max(Points[0][1], Points[1][1]);
                    list.Add(new SettingItemSymbol(j.ll.겪(), symbol));
                    list.Add(new SettingItemPeriod(j.ll.겱걻(), period));
                    list.Add(new SettingItemAccount(j.ll.겍겠(), account));
                    // The ticks are read as UTC times.
                    list.Add(new SettingItemDateTime(j.ll.걥겳(), new DateTime(fromTicks, DateTimeKind.Utc)));
                    list.Add(new SettingItemDateTime(j.ll.걥겶(), new DateTime(toTicks, DateTimeKind.Utc)));
                    list.Add(new SettingItemDouble(j.ll.걥겠(), minPrice));
                    list.Add(new SettingItemDouble(j.ll.걥겓(), maxPrice));
                    list.Add(new SettingItemInteger(j.ll.겍겶(), btcPercentage));
                    // Side is wrapped in a select item under the same name that
                    // OnStrategySettingsChanged reads back.
                    list.Add(new SettingItemSelectorLocalized(j.ll.걺겅(), new SelectItem(j.ll.걁(), Side)));
                    whaleSplashStrategy.Settings = list;
                }
                catch (Exception exception)
                {
                    // Failures, such as a missing second point, are logged instead of reaching the
                    // caller.
                    Core.Instance.Loggers.Log(exception);
                }
            }
        }

        public void RunStrategy()
        {
            if (whaleSplashStrategy != null)
            {
                // The strategy runs on a task, so the caller does not wait for it.
                Task.Factory.StartNew(whaleSplashStrategy.Run);
            }
        }

        public void StopStrategy()
        {
            if (whaleSplashStrategy != null)
            {
                Task.Factory.StartNew(whaleSplashStrategy.Stop);
            }
        }

        public override void Dispose()
        {
            // Cleanup of the strategy happens only when it exists and its state is not Unknown.
            // Otherwise only the base disposal runs.
            if (whaleSplashStrategy != null && whaleSplashStrategy.State != StrategyState.Unknown)
            {
                whaleSplashStrategy.NewLog -= OnStrategyNewLog;
                whaleSplashStrategy.SettingsChanged -= OnStrategySettingsChanged;
                // The handlers are removed before the background stop, so late logs or settings
                // changes no longer reach this object.
                Task.Factory.StartNew(StopAndDeleteStrategy);
            }
            base.Dispose();
        }

        private void OnStrategySettingsChanged(Strategy changedStrategy)
        {
            if (isUpdatingSettings)
            {
                return;
            }
            try
            {
                IList<SettingItem> settings = whaleSplashStrategy.Settings;
                // Reads the percentage and side from the strategy's current settings. Missing or
                // differently typed items leave the current values as they are.
                if (settings.GetItemByName(j.ll.겍겶()) is SettingItemInteger settingItemInteger)
                {
                    BTCPercentage = (int)settingItemInteger.Value;
                }
                if (settings.GetItemByName(j.ll.걺겅()) is SettingItemSelectorLocalized settingItemSelectorLocalized && settingItemSelectorLocalized.Value is SelectItem selectItem)
                {
                    Side = (int)selectItem.Value;
                }
            }
            catch
            {
            }
        }

        private void InitializeStrategy()
        {
            // Fetches logs from 600 minutes before now to 600 minutes after now.
            StrategyLoggerEvent[] logs = whaleSplashStrategy.GetLogs(Core.Instance.TimeUtils.DateTimeUtcNow.AddMinutes(-600.0), Core.Instance.TimeUtils.DateTimeUtcNow.AddMinutes(600.0));
            // Reversing, taking ten and reversing again keeps the newest ten in their original
            // order. For example, 25 logs leave entries 16 to 25.
            Logs = logs.Reverse().Take(10).Reverse()
                .ToList();
            whaleSplashStrategy.NewLog += OnStrategyNewLog;
            whaleSplashStrategy.SettingsChanged += OnStrategySettingsChanged;
            // Runs after subscribing, so the strategy's current percentage and side are copied in
            // at once.
            UpdateSettingsFromStrategy();
        }

        public void UpdateSettingsFromStrategy()
        {
            OnStrategySettingsChanged(whaleSplashStrategy);
        }

        private void OnStrategyNewLog(Strategy sender, StrategyEventArgs args)
        {
            // Once an eleventh entry arrives, the oldest one is removed, so the list keeps ten.
            Logs.Add(args.LoggerEvent);
            if (Logs.Count > 10)
            {
                Logs.RemoveAt(0);
            }
        }

        private void StopAndDeleteStrategy()
        {
            try
            {
                // The strategy is stopped before it is deleted. Any failure in either step is
                // ignored.
                whaleSplashStrategy.Stop();
                Core.Instance.Strategies.DeleteStrategy(whaleSplashStrategy);
            }
            catch
            {
            }
        }
    }
}
