/*
 * Ties a two-point price-target chart drawing to a trading strategy and keeps the drawing's
 * points, mode and percentage value in step with that strategy's settings. A tool is built either
 * by finding the strategy registered under StrategyName and creating a new instance of it, or by
 * wrapping an existing Strategy instance. In both cases SubscribeToStrategy loads recent logs and
 * hooks the strategy's log, settings and dispose events. The isApplyingSettings flag stops the
 * tool's own writes to the strategy's Settings from being read back into the drawing. Removing or
 * disposing the tool unhooks those events, and may stop and delete the strategy on a background
 * task.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    
    
    public class TPAStrategyDataCacheTool : PriceTargetsDataCacheTool
    {
        
        /// <summary>
        /// Compared with StrategyInfo.Name in IsOwnStrategy to pick which registered strategy the
        /// default constructor creates.
        /// </summary>
        private string strategyName = j.ll.겇걍();
        
        /// <summary>
        /// Holds at most the 10 newest log events, oldest first. SubscribeToStrategy seeds it and
        /// OnStrategyNewLog keeps it trimmed.
        /// </summary>
        private List<StrategyLoggerEvent> logs = new List<StrategyLoggerEvent>();
        
        private Strategy strategy;
        
        /// <summary>
        /// When true, OnRemoved stops and deletes the strategy together with the drawing.
        /// </summary>
        private bool removeStrategyOnToolRemoving = true;
        
        /// <summary>
        /// Set while this tool assigns tpaStrategy.Settings, so the SettingsChanged event that
        /// assignment may raise is ignored by OnStrategySettingsChanged.
        /// </summary>
        private bool isApplyingSettings;
        
        private double btcPercentage;
        
        private int modeValue;
        
        private TPAStrategyDataCacheToolControlButtonsPosition controlButtonsPosition;
        
        private Action btcPercentageChanged;
        
        private Action modeValueChanged;
        
        private Action onDispose;
        
        public override DrawingType Type
        {
            get
            {
                return ((DrawingType)(50));
            }
        }
        
        public string StrategyName
        {
            get
            {
                return this.strategyName;
            }
            private set
            {
                this.strategyName = value;
            }
        }
        
        public List<StrategyLoggerEvent> Logs
        {
            get
            {
                return this.logs;
            }
            private set
            {
                this.logs = value;
            }
        }
        
        public Strategy tpaStrategy
        {
            get
            {
                return this.strategy;
            }
            private set
            {
                this.strategy = value;
            }
        }
        
        public double BTCPercentage
        {
            get
            {
                return this.btcPercentage;
            }
            set
            {
                // Listeners fire only on a real change, so setting the same value again from
                // OnStrategySettingsChanged raises nothing.
                if ((this.btcPercentage != value))
                {
                    this.btcPercentage = value;
                    this.btcPercentageChanged?.Invoke();
                }
            }
        }
        
        public int ModeValue
        {
            get
            {
                return this.modeValue;
            }
            set
            {
                // Same change-only notification as BTCPercentage; OnStrategySettingsChanged then
                // casts this value to PriceTargetsMode.
                if ((this.modeValue != value))
                {
                    this.modeValue = value;
                    this.modeValueChanged?.Invoke();
                }
            }
        }
        
        public bool RemoveStrategyOnToolRemoving
        {
            get
            {
                return this.removeStrategyOnToolRemoving;
            }
            set
            {
                this.removeStrategyOnToolRemoving = value;
            }
        }
        
        public TPAStrategyDataCacheToolControlButtonsPosition ControlButtonsPosition
        {
            get
            {
                return this.controlButtonsPosition;
            }
            set
            {
                this.controlButtonsPosition = value;
            }
        }
        
        /// <summary>
        /// Stays true for a tool built by the default constructor; the constructor that wraps an
        /// existing strategy sets it to false.
        /// </summary>
        public bool IsNewStrategy = true;
        
        public override bool IsSavingAllowed
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Min and max are both 2, so the drawing is finished only after exactly two points are
        /// placed; Dispose relies on PointsInitialized reaching 2.
        /// </summary>
        public override int MinPointsCount
        {
            get
            {
                return 2;
            }
        }
        
        public override bool SupportGlobalAvailability
        {
            get
            {
                return false;
            }
        }
        
        public override int MaxPointsCount
        {
            get
            {
                return 2;
            }
        }


        /// <summary>
        /// Handlers are added and removed without a lock: the combined delegate is swapped in only
        /// if the field still holds the value read, otherwise the loop retries with the newer value
        /// so no concurrent subscription is lost.
        /// </summary>
        public event Action BTCPercentageChanged
        {
            add
            {
                Action action = this.btcPercentageChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Combine(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref btcPercentageChanged, action3, action2);
                }
                while ((action != action2));
            }
            remove
            {
                Action action = this.btcPercentageChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Remove(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref btcPercentageChanged, action3, action2);
                }
                while ((action != action2));
            }
        }
        
        /// <summary>
        /// Uses the same retry loop as BTCPercentageChanged; raised only by the ModeValue setter.
        /// </summary>
        public event Action ModeValueChanged
        {
            add
            {
                Action action = this.modeValueChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Combine(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref modeValueChanged, action3, action2);
                }
                while ((action != action2));
            }
            remove
            {
                Action action = this.modeValueChanged;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Remove(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref modeValueChanged, action3, action2);
                }
                while ((action != action2));
            }
        }
        
        /// <summary>
        /// Creates a fresh instance of the first registered strategy whose name matches
        /// StrategyName. If none matches, tpaStrategy stays null, no events are hooked, and
        /// RunStrategy, StopStrategy, ApplySettings and RemoveStrategy do nothing.
        /// </summary>
        public TPAStrategyDataCacheTool()
        {
            this.Billets = BilletView.Simplified;
            this.LabelPosition = LabelPositionType.Left;
            StrategyInfo strategyInfo = Core.Instance.Strategies.All.FirstOrDefault(this.IsOwnStrategy);
            if ((strategyInfo != null))
            {
                this.tpaStrategy = Core.Instance.Strategies.CreateStrategy(strategyInfo);
                // Initial settings go in before subscribing, so the change they cause is not yet
                // observed; SubscribeToStrategy then reads the resulting state once.
                this.ApplyInitialSettings();
                this.SubscribeToStrategy();
            }
        }
        
        public TPAStrategyDataCacheTool(Strategy strat)
        {
            this.IsNewStrategy = false;
            // Marks the points as already placed, so Dispose will not treat this wrapped strategy
            // as an unfinished drawing and delete it.
            this.PointsInitialized = 2;
            this.Billets = BilletView.Simplified;
            this.LabelPosition = LabelPositionType.Left;
            this.tpaStrategy = strat;
            this.SubscribeToStrategy();
        }
        
        private void SubscribeToStrategy()
        {
            // Fetches logs from 600 minutes before to 600 minutes after the current UTC time.
            StrategyLoggerEvent[] logs = this.tpaStrategy.GetLogs(Core.Instance.TimeUtils.DateTimeUtcNow.AddMinutes(-600), Core.Instance.TimeUtils.DateTimeUtcNow.AddMinutes(600));
            // Keeps the last 10 entries in their original order. For example, 15 returned events
            // leave events 6 through 15.
            this.Logs = logs.Reverse<StrategyLoggerEvent>().Take(10).Reverse<StrategyLoggerEvent>().ToList();
            this.tpaStrategy.NewLog += this.OnStrategyNewLog;
            this.tpaStrategy.SettingsChanged += this.OnStrategySettingsChanged;
            this.tpaStrategy.OnDispose += this.OnStrategyDisposed;
            // Pulls the current mode, prices, times and percentage into the drawing right away,
            // instead of waiting for the first SettingsChanged event.
            this.UpdateSettingsFromStrategy();
        }
        
        public void UpdateSettingsFromStrategy()
        {
            // Reuses the event handler. It reads from tpaStrategy and ignores its argument, and it
            // does nothing while isApplyingSettings is true.
            this.OnStrategySettingsChanged(this.tpaStrategy);
        }
        
        /// <summary>
        /// Sends only the symbol setting, taken from this drawing's Symbol, to the strategy. The
        /// flag is cleared before reading back, so the strategy's resulting values reach the
        /// drawing.
        /// </summary>
        public void ForceGetDefaults()
        {
            try
            {
                this.isApplyingSettings = true;
                IList<SettingItem> settingItems = new List<SettingItem>();
                settingItems.Add(new SettingItemSymbol(j.ll.겪(), this.Symbol, 0));
                this.tpaStrategy.Settings = settingItems;
            }
            finally
            {
                this.isApplyingSettings = false;
            }
            this.UpdateSettingsFromStrategy();
        }
        
        public event Action OnDispose
        {
            add
            {
                Action action = this.onDispose;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Combine(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref onDispose, action3, action2);
                }
                while ((action != action2));
            }
            remove
            {
                Action action = this.onDispose;
                Action action2;
                do
                {
                    action2 = action;
                    Action action3 = ((Action)(System.Delegate.Remove(action2, value)));
                    action = System.Threading.Interlocked.CompareExchange(ref onDispose, action3, action2);
                }
                while ((action != action2));
            }
        }
        
        /// <summary>
        /// Relays the strategy's disposal to this tool's own OnDispose subscribers; the entity
        /// argument is not used.
        /// </summary>
        private void OnStrategyDisposed(BusinessLayer.ExecutionEntity entity)
        {
            this.onDispose?.Invoke();
        }
        
        private void OnStrategySettingsChanged(Strategy strategy)
        {
            // Skips the update when the change came from this tool's own assignment of Settings.
            if (this.isApplyingSettings)
            {
                return;
            }
            try
            {
                IList<SettingItem> settings = this.tpaStrategy.Settings;
                SettingItemSelectorLocalized item = this.tpaStrategy.Settings.GetItemByName(j.ll.걉갽()) as SettingItemSelectorLocalized;
                if ((item != null))
                {
                    // The mode is read first because SelectedMode decides below which point index
                    // receives which price.
                    this.ModeValue = ((int)(((SelectItem)(item.Value)).Value));
                }
                this.SelectedMode = ((PriceTargetsDataCacheTool.PriceTargetsMode)(this.ModeValue));
                SettingItemDouble item3 = settings.GetItemByName(j.ll.겙()) as SettingItemDouble;
                if ((item3 != null))
                {
                    // The same price goes to the second coordinate of both anchor points, giving a
                    // horizontal line at the level ApplySettings sends as enterPrice.
                    this.Points[0][1] = ((double)(item3.Value));
                    this.Points[1][1] = ((double)(item3.Value));
                }
                SettingItemDouble item7 = settings.GetItemByName(j.ll.겇걽()) as SettingItemDouble;
                // Time values are applied only when positive; a zero or negative value leaves the
                // point's first coordinate unchanged.
                if (((item7 != null) 
                            && (((double)(item7.Value)) > 0)))
                {
                    this.Points[0][0] = ((double)(item7.Value));
                }
                SettingItemDouble item8 = settings.GetItemByName(j.ll.겇겭()) as SettingItemDouble;
                if (((item8 != null) 
                            && (((double)(item8.Value)) > 0)))
                {
                    this.Points[1][0] = ((double)(item8.Value));
                }
                SettingItemDouble item9 = settings.GetItemByName(j.ll.겍것()) as SettingItemDouble;
                if ((item9 != null))
                {
                    // In Long mode index 2 gets the value ApplySettings sends as slPrice, and
                    // index 3 gets the one sent as tpPrice; Short mode swaps the two indexes.
                    this.Points[((this.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long) 
                                ? 2 
                                : 3)][1] = ((double)(item9.Value));
                }
                SettingItemDouble item10 = settings.GetItemByName(j.ll.겍겳()) as SettingItemDouble;
                if ((item10 != null))
                {
                    this.Points[((this.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long) 
                                ? 3 
                                : 2)][1] = ((double)(item10.Value));
                }
                SettingItemDouble item13 = settings.GetItemByName(j.ll.겍겶()) as SettingItemDouble;
                if ((item13 != null))
                {
                    this.BTCPercentage = ((double)(item13.Value));
                }
            }
            catch
            {
            }
        }
        
        private void OnStrategyNewLog(Strategy sender, StrategyEventArgs args)
        {
            this.Logs.Add(args.LoggerEvent);
            // Drops the oldest entry once an 11th arrives, keeping the same 10-entry limit that
            // SubscribeToStrategy set.
            if ((this.Logs.Count > 10))
            {
                this.Logs.RemoveAt(0);
            }
        }
        
        public override void OnRemoved()
        {
            if (this.RemoveStrategyOnToolRemoving)
            {
                this.RemoveStrategy();
            }
            base.OnRemoved();
        }
        
        /// <summary>
        /// Fewer than 2 placed points means the drawing was never finished, so its strategy is
        /// stopped and deleted. Events are then unhooked so the strategy no longer calls back into
        /// a disposed tool.
        /// </summary>
        public override void Dispose()
        {
            if ((this.PointsInitialized < 2))
            {
                this.RemoveStrategy();
            }
            if ((this.tpaStrategy != null))
            {
                this.tpaStrategy.NewLog -= this.OnStrategyNewLog;
                this.tpaStrategy.SettingsChanged -= this.OnStrategySettingsChanged;
                this.tpaStrategy.OnDispose -= this.OnStrategyDisposed;
            }
            base.Dispose();
        }
        
        /// <summary>
        /// Builds a complete settings list from the drawing's values and assigns it in one step.
        /// Some prices are derived from percentage settings the strategy already holds; if a
        /// percentage setting is missing, its derived price is simply left out. Errors are logged,
        /// not thrown.
        /// </summary>
        public void ApplySettings(Symbol symbol, Account acc, double enterPrice, double slPrice, double tpPrice, Period period, double btcPercentage, int modeValue, double leftTime, double rightTime)
        {
            if ((this.tpaStrategy != null))
            {
                try
                {
                    IList<SettingItem> settingItems = new List<SettingItem>();
                    settingItems = new List<SettingItem>();
                    settingItems.Add(new SettingItemSymbol(j.ll.겪(), symbol, 0));
                    settingItems.Add(new SettingItemAccount(j.ll.겍겠(), acc, 0));
                    settingItems.Add(new SettingItemPeriod(j.ll.겱걻(), period, 0));
                    settingItems.Add(new SettingItemInteger(j.ll.걉갽(), modeValue, 0));
                    settingItems.Add(new SettingItemDouble(j.ll.겙(), enterPrice, 0));
                    // Uses the tool's current SelectedMode, not the modeValue argument, to choose
                    // the direction of the derived prices.
                    bool isLong = (this.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long);
                    SettingItemDouble settingItem = this.tpaStrategy.Settings.GetItemByName(j.ll.겍겓()) as SettingItemDouble;
                    if ((settingItem != null))
                    {
                        // The percentage is applied to the entry price. For example, with entry
                        // 100 and a setting of 2, Long gives 100 - 2 = 98 and Short gives 102.
                        double tp1Price = (isLong 
                                    ? (enterPrice - ((enterPrice * ((double)(settingItem.Value))) / 100)) 
                                    : (enterPrice + ((enterPrice * ((double)(settingItem.Value))) / 100)));
                        settingItems.Add(new SettingItemDouble(j.ll.겍겢(), tp1Price, 0));
                    }
                    SettingItemDouble tp2Point = this.tpaStrategy.Settings.GetItemByName(j.ll.겍걽()) as SettingItemDouble;
                    if ((tp2Point != null))
                    {
                        double tp2Price = (isLong 
                                    ? (enterPrice - ((enterPrice * ((double)(tp2Point.Value))) / 100)) 
                                    : (enterPrice + ((enterPrice * ((double)(tp2Point.Value))) / 100)));
                        settingItems.Add(new SettingItemDouble(j.ll.겍걍(), tp2Price, 0));
                    }
                    SettingItemDouble slEnterP = this.tpaStrategy.Settings.GetItemByName(j.ll.겍걆()) as SettingItemDouble;
                    if ((slEnterP != null))
                    {
                        // Offsets in the opposite direction to the tp1 formula. For example, with
                        // entry 100 and a setting of 1, Long gives 101 and Short gives 99.
                        double minSlPrice = (isLong 
                                    ? (enterPrice + ((enterPrice * ((double)(slEnterP.Value))) / 100)) 
                                    : (enterPrice - ((enterPrice * ((double)(slEnterP.Value))) / 100)));
                        settingItems.Add(new SettingItemDouble(j.ll.겍겉(), minSlPrice, 0));
                    }
                    SettingItemDouble minSlPercentP = this.tpaStrategy.Settings.GetItemByName(j.ll.겍겮()) as SettingItemDouble;
                    if ((minSlPercentP != null))
                    {
                        // Takes a percentage of the distance between entry and target. For
                        // example, with entry 100, target 110 and a setting of 50, Long gives 100
                        // + 10 * 50 / 100 = 105.
                        double minSlPercentPrice = (isLong 
                                    ? (enterPrice + (((tpPrice - enterPrice) 
                                                * ((double)(minSlPercentP.Value))) / 100)) 
                                    : (enterPrice - (((enterPrice - tpPrice) 
                                                * ((double)(minSlPercentP.Value))) / 100)));
                        settingItems.Add(new SettingItemDouble(j.ll.겍걶(), minSlPercentPrice, 0));
                    }
                    settingItems.Add(new SettingItemDouble(j.ll.겍것(), slPrice, 0));
                    // Stop distance as a percent of entry, rounded to 2 places. For example, entry
                    // 100 and stop 95 give 5. An entry of 0 produces an infinite or NaN value, not
                    // an exception.
                    settingItems.Add(new SettingItemDouble(j.ll.겍걚(), System.Math.Round(((100 * Math.Abs((enterPrice - slPrice))) 
                                        / enterPrice), 2), 0));
                    settingItems.Add(new SettingItemDouble(j.ll.겍겳(), tpPrice, 0));
                    settingItems.Add(new SettingItemDouble(j.ll.겍걲(), System.Math.Round(((100 * Math.Abs((tpPrice - enterPrice))) 
                                        / enterPrice), 2), 0));
                    // Times that are not positive are left out, so the strategy keeps whatever
                    // values it already has for them.
                    if ((leftTime > 0))
                    {
                        settingItems.Add(new SettingItemDouble(j.ll.겇걽(), leftTime, 0));
                    }
                    if ((rightTime > 0))
                    {
                        settingItems.Add(new SettingItemDouble(j.ll.겇겭(), rightTime, 0));
                    }
                    settingItems.Add(new SettingItemDouble(j.ll.겍겶(), btcPercentage, 0));
                    // The flag is raised only around the assignment, so a failure while building
                    // the list never leaves it set; finally clears it either way.
                    this.isApplyingSettings = true;
                    this.tpaStrategy.Settings = settingItems;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
                finally
                {
                    this.isApplyingSettings = false;
                }
            }
        }
        
        /// <summary>
        /// Copies three price settings back onto the drawing's points, using the same index mapping
        /// as OnStrategySettingsChanged. A missing setting raises an exception that is logged, and
        /// assignments made before it stay.
        /// </summary>
        public void ApplyCurrentPricesToPoints()
        {
            try
            {
                double enterP =
                    ((double)(this.tpaStrategy.Settings.GetItemByName(j.ll.겙()).Value));

                double tp1Point =
                    ((double)(this.tpaStrategy.Settings.GetItemByName(j.ll.겍것()).Value));

                double tp3Point =
                    ((double)(this.tpaStrategy.Settings.GetItemByName(j.ll.겍겳()).Value));

                this.Points[0][1] = enterP;
                this.Points[1][1] = enterP;

                this.Points[((this.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long) 
                            ? 2 
                            : 3)][1] = tp1Point;
                this.Points[((this.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long) 
                            ? 3 
                            : 2)][1] = tp3Point;
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }
        }
        
        /// <summary>
        /// Used only by the default constructor, before SubscribeToStrategy, to send a single
        /// boolean setting set to true to the newly created strategy.
        /// </summary>
        private void ApplyInitialSettings()
        {
            if ((this.tpaStrategy != null))
            {
                try
                {
                    IList<SettingItem> settingItems = new List<SettingItem>();
                    settingItems.Add(new SettingItemBoolean(j.ll.겍겝(), true, 0));
                    this.isApplyingSettings = true;
                    this.tpaStrategy.Settings = settingItems;
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
                finally
                {
                    this.isApplyingSettings = false;
                }
            }
        }
        
        public void RunStrategy()
        {
            if ((this.tpaStrategy != null))
            {
                // Run executes on a thread-pool task and is not awaited, so this returns at once
                // and any exception stays inside the task.
                Task.Factory.StartNew(this.tpaStrategy.Run);
            }
        }
        
        public void StopStrategy()
        {
            if ((this.tpaStrategy != null))
            {
                Task.Factory.StartNew(this.tpaStrategy.Stop);
            }
        }
        
        private void RemoveStrategy()
        {
            // Skips a strategy that is already in the Deleted state, so removing and then
            // disposing the tool does not delete it twice.
            if (((this.tpaStrategy != null) 
                        && (this.tpaStrategy.State != BusinessLayer.StrategyState.Deleted)))
            {
                Task.Factory.StartNew(this.StopAndDeleteStrategy);
            }
        }
        
        public override System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                // Adds a selector for ControlButtonsPosition with two options, 0 and 1, on top of
                // the base settings.
                IList<SettingItem> settings = base.Settings;
                settings.Add(new SettingItemSelectorLocalized(j.ll.겍걀(), new SelectItem(j.ll.걁(), ((int)(this.ControlButtonsPosition))), new List<SelectItem>() {
                            new SelectItem(BusinessLayer.loc._(j.ll.겍겫(), null, j.ll.겍걈()), 0), 
                            new SelectItem(BusinessLayer.loc._(j.ll.겍걋(), null, j.ll.겍걈()), 1)}, 87)
                {
                    Text = BusinessLayer.loc._(j.ll.겍걖(), null, j.ll.겍걈())});
                return settings;
            }
            set
            {
                SettingsHolder settingsHolder = new SettingsHolder(value);
                SettingItem button;
                // Reads the position back from the same-named item when present, then passes the
                // full list on to the base class.
                if (settingsHolder.TryGetValue(j.ll.겍걀(), out button))
                {
                    this.ControlButtonsPosition = ((TPAStrategyDataCacheToolControlButtonsPosition)(((SelectItem)(button.Value)).Value));
                }
                base.Settings = value;
            }
        }
        
        private bool IsOwnStrategy(StrategyInfo info)
        {
            return (info.Name == this.StrategyName);
        }
        
        /// <summary>
        /// Runs on a background task from RemoveStrategy. Stop comes before DeleteStrategy, and any
        /// failure in either call is swallowed, so a failed stop also skips the delete.
        /// </summary>
        private void StopAndDeleteStrategy()
        {
            try
            {
                this.tpaStrategy.Stop();
                Core.Instance.Strategies.DeleteStrategy(this.tpaStrategy);
            }
            catch
            {
            }
        }
    }
}
