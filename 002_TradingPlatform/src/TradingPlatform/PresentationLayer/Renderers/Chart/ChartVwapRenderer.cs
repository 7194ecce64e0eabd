/*
 * Draws a VWAP line and a last-value price marker for one instrument on a chart, using data loaded
 * by a VwapProvider. Changes to the chart's custom sessions or to the required VWAP settings call
 * CalculateHistory, which stops the provider and, when visible, restarts it with a new VWAP
 * aggregation request. Each Draw resets the card range, passes the visible time span to the
 * VwapChartRenderer, and widens the range with the calculator's values. FindMinMax then reports
 * that range for autoscaling. Dispose unsubscribes both event handlers that the constructor
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.History.Aggregations;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.MVC.Model;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartVwapRenderer : VolumeAnalysisBaseRenderer, ILocalizable, IInstrumentableRenderer
    {
        public const string RENDERER_NAME = "VWAP";
        private Symbol instrument;

        private readonly SetVwapVisibilityChartCommand _chartCommand;
        private VWAPIndicators.VwapProvider dataCache;
        private readonly VwapRendererSettings vwapSettings;
        private readonly VwapChartRenderer vwapCalculator;

        /// <summary>
        /// Sentinel extremes that Draw resets on every pass. They are widened only when VWAP data
        /// is actually drawn, and FindMinMax reads them afterwards.
        /// </summary>
        private double cardMaxRenderer = double.MinValue;
        private double cardMinRenderer = double.MaxValue;

        public bool IsLoading => DataCache.IsLoading;

        public override bool StoreSettingsManually => true;

        public Symbol Instrument
        {
            get => instrument;
            set => instrument = value;
        }
        public SetVwapVisibilityChartCommand ChartCommand => _chartCommand;
        internal VWAPIndicators.VwapProvider DataCache
        {
            get => dataCache;
            private set => dataCache = value;
        }

        /// <summary>
        /// The localized name followed by a space and the command's Index, so index 2 ends in " 2".
        /// </summary>
        public string LocalizedRendererName => loc.@_("VWAP", null, "General") + " " + ChartCommand.Index.ToString();

        internal VwapRendererSettings VwapSettings => vwapSettings;
        /// <summary>
        /// A custom session template in the settings takes priority over the chart's own session
        /// container. The result is null when neither exists.
        /// </summary>
        internal ISessionsContainer CurrentSessionContainer => VwapSettings?.CustomSessionTemplate ?? chart?.CurrentSessionContainer;

        /// <summary>
        /// Both event subscriptions are made here and removed in Dispose. The calculator shares the
        /// same settings instance, so setting changes reach it without being copied.
        /// </summary>
        public ChartVwapRenderer(BasePeriod basePeriod, int multiplier, Chart chart, SetVwapVisibilityChartCommand chartCommand) : base(chart)
        {
            if (this.chart?.Model != null)
            {
                this.chart.Model.ModelItemChanged += CustomSessionTemplatesModelItemChangedHandler;
            }
            _chartCommand = chartCommand;
            UseInAutoScale = true;
            DataCache = new VWAPIndicators.VwapProvider();
            vwapSettings = new VwapRendererSettings()
            {
                BasePeriod = basePeriod,
                PeriodValue = multiplier
            };
            VwapSettings.OnRequiredSettingsChanged += OnRequiredSettingsChanged;
            vwapCalculator = new VwapChartRenderer(VwapSettings);
            // The renderer starts hidden, so Draw returns early and CalculateHistory requests
            // nothing until Visible becomes true.
            Visible = false;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // The range is reset before the visibility and data checks, so a hidden or unloaded
            // pass leaves the sentinels in place and FindMinMax returns false.
            cardMaxRenderer = double.MinValue;
            cardMinRenderer = double.MaxValue;
            base.Draw(gr, window, windowsContainer, advParams);

            if (!Visible)
            {
                return;
            }

            // The visible time span runs from the first to the last screen item. When a screen
            // item has no history item, the start or end of the instrument's loaded history is
            // used instead.
            var chartData = chart.MainCashItemSeries.ChartScreenData;
            var startTime = chartData.First().HistoryItem?.TimeLeft ??
                            chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft;

            var endTime = chartData.Last().HistoryItem?.TimeLeft ??
                          chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.End].TimeLeft;

            // Drawing happens only after a successful load that produced at least one item.
            if (DataCache.IsLoadedSuccessfully && DataCache.HistoricalData.Count > 0)
            {
                vwapCalculator.ExecuteVwap(gr, window, startTime, endTime, DataCache,
                    chart.mainPriceRenderer.cashSettings.ActiveConverter, chart.BarsWidth, default(Point),
                    CurrentSessionContainer);

                if (DataCache.IsLoadedSuccessfully)
                {
                    // The price marker needs both the last VWAP item and advanced draw params.
                    // Returning here also skips the card-range update below.
                    if (DataCache.LastVwapItem == null || advParams is not ChartRendererDrawingAdvancedParams renderParams)
                    {
                        return;
                    }

                    double curValue = DataCache.LastVwapItem.Value;
                    var value = string.Empty;
                    // The label text and marker position depend on the data type. Absolute uses
                    // the formatted price. Relative converts the value, so a converted 1.5 reads
                    // "1.50%". Log labels the raw price but places the marker at the log-converted
                    // value.
                    switch (chart.mainPriceRenderer.cashSettings.DataType)
                    {
                        case ChartCashItemSeriesDataType.Absolute:
                            value = Instrument.FormatPrice(curValue);
                            break;
                        case ChartCashItemSeriesDataType.Relative:
                            curValue = chart.mainPriceRenderer.cashSettings.relativeDataConverter.Calculate(curValue);
                            value = curValue.ToString("F2") + "%";
                            break;
                        case ChartCashItemSeriesDataType.Log:
                            value = Instrument.FormatPrice(curValue);
                            curValue = chart.mainPriceRenderer.cashSettings.logDataConverter.Calculate(curValue);
                            break;
                    }
                    // The marker is added only when the value lies strictly inside the window's
                    // visible Y range.
                    if (curValue > window.FminFloatY && curValue < window.FmaxFloatY)
                    {
                        renderParams.DrawPointers.Add(
                            new DrawPointer(DrawPointerTypeEnum.Indicator, curValue, VwapSettings.brushVWAP,
                                null, value, null, null));
                    }          
                }
                cardMinRenderer = Math.Min(cardMinRenderer, vwapCalculator.MinRendererValue);
                cardMaxRenderer = Math.Max(cardMaxRenderer, vwapCalculator.MaxRendererValue);
            }
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // Reapplies the default VWAP styles after the base theme update.
            VwapSettings._SetupDefaultStyles();
        }

        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            // The base's out values remain only when this method returns false; otherwise they are
            // replaced below.
            base.FindMinMax(out min, out max, window);

            if (cardMinRenderer.IsNanOrDefault() || cardMaxRenderer.IsNanOrDefault())
            {
                return false;
            }

            // Unlike Draw, this takes the converter from chart.cashItemSeriesSettings. Without a
            // converter the raw values are returned.
            var converter = chart.cashItemSeriesSettings.ActiveConverter;

            min = converter != null ? converter.Calculate(cardMinRenderer) : cardMinRenderer;
            max = converter != null ? converter.Calculate(cardMaxRenderer) : cardMaxRenderer;

            return true;
        }

        public override void Dispose()
        {
            // The provider is stopped before it is disposed. The settings handler is removed
            // before the settings are disposed, so no reload starts during teardown.
            ClearCurrentHistory();
            DataCache?.Dispose();
            vwapCalculator?.Dispose();
            if (VwapSettings != null)
            {
                VwapSettings.OnRequiredSettingsChanged -= OnRequiredSettingsChanged;
                VwapSettings?.Dispose();
            }
            if (chart?.Model != null)
            {
                chart.Model.ModelItemChanged -= CustomSessionTemplatesModelItemChangedHandler;
            }
            base.Dispose();
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();

                var defaultsSettings = VwapSettings.Settings;

                // The visibility switch (named as the base's setter reads it back) is built fresh on every read and placed in the same
                // separator group as the settings' own enabled item, ahead of the remaining
                // settings.
                SettingItemBooleanSwitcher option = new SettingItemBooleanSwitcher(nameof(Visible), Visible)
                {
                    Text = string.Format("Show VWAP{{SandBox::({0})}}",
                        loc._(ChartCommand.VisualName, null, "General"))
                };

                // The switch borrows the separator group of the settings' visibility item. If that
                // item is missing, the switch keeps its default group.
                var optionGroup = defaultsSettings.GetItemByName(VwapRendererSettings.SettingNames.VISIBILITY_SI);
                if (optionGroup != null)
                {
                    option.SeparatorGroup = optionGroup.SeparatorGroup;
                }
                settings.Add(option);
                settings.AddRange(VwapSettings.Settings);
                return settings;
            }
            set
            {
                // The same list goes to the base, which reads Visible back by name, and to the
                // VWAP settings.
                base.Settings = value;
                VwapSettings.Settings = value;
            }
        }

        internal void CalculateHistory(bool forceReload = false)
        {
            // The current load is always stopped first, so an early return below leaves no loading
            // in progress.
            ClearCurrentHistory();

            if (chart.MainCashItemSeries == null || chart.MainCashItemSeries.CashItem == null || Instrument == null ||
                Instrument.State == BusinessObjectState.Fake)
            {
                return;
            }

            if (!Visible)
            {
                return; // if we reload data in historycs renderer, we also unload old data and create new
            }

            // The instrument's history type is the default. A DOM surface chart forces Last, and
            // any other chart's non-default type is used only when the connection lists it as
            // allowed.
            HistoryType historyType = Instrument.HistoryType;
            if (chart.ChartHistoryType != ChartHistoryType.Default)
            {
                if (chart is DomSurfaceChart) //THIS SHOULD BE LEFT TO AVOID VWAP ISSUE ON DOM
                {
                    historyType = HistoryType.Last;
                }
                else if (Instrument.Connection?.HistoryMetaData?.AllowedHistoryTypes.Contains((HistoryType)chart.ChartHistoryType) ==
                         true)
                {
                    historyType = (HistoryType)chart.ChartHistoryType;
                }
            }

            // Loading starts at the left time of the first loaded bar, or at the current UTC time
            // when no bars are loaded.
            var fromDate = chart.MainCashItemSeries.CashItem.historicalData.Count > 0
                ? chart.MainCashItemSeries.CashItem.historicalData[0, SeekOriginHistory.Begin].TimeLeft
                : Core.Instance.TimeUtils.DateTimeUtcNow;

            // The VWAP parameters copy the settings and also take the chart's bar aggregation and
            // current time zone.
            HistoryAggregationVwapParameters vwapParams = new HistoryAggregationVwapParameters()
            {
                PriceType = VwapSettings.PriceType,
                Period = VwapSettings.Period,
                DataType = VwapSettings.DataType,
                Aggregation = chart.MainCashItemSeries.CashItem.historicalData.Aggregation,
                StdCalculationType = VwapSettings.StandardDeviationCalcualtionType,
                TimeZone = chart.Model.CurrentTimeZone
            };

            // ForceReload is passed through unchanged; both event handlers call this method
            // without it, so it stays false for them.
            DataCache.Start(new HistoryRequestParameters()
            {
                ForceReload = forceReload,
                Aggregation = new HistoryAggregationVwap(vwapParams),
                FromTime = fromDate,
                Symbol = Instrument,
                HistoryType = historyType,
                SessionsContainer = CurrentSessionContainer
            });
        }

        internal void ClearCurrentHistory()
        {
            DataCache.Stop();
        }

        void CustomSessionTemplatesModelItemChangedHandler(MvcModelItemBase<ModelDataType> args)
        {
            // Only custom-session changes trigger a reload, and only while the renderer is
            // visible.
            if (args.ItemType == ModelDataType.CustomSession && Visible)
            {
                CalculateHistory();
            }
        }

        void OnRequiredSettingsChanged()
        {
            // The visibility check is left to CalculateHistory, which stops the current load even
            // when the renderer is hidden.
            CalculateHistory();
        }

        internal override void ApplyVisibilityShowVolumeProfile(bool isVisible)
        {
            // Visibility is not set directly here. A clone of the command carrying the new value
            // is executed through the chart's command processor.
            ChartCommand.Visibility = isVisible;
            chart.CommandProcessor.ExecuteCommand(ChartCommand.Clone() as IChartCommand);
        }
    }
}
