/*
 * Draws volume bars along the bottom of a chart window, with an optional moving-average line over
 * them and a marker for the newest bar's volume, and exposes these options as a settings group.
 * Draw walks the screen data of the main cash item series from right to left, scales each bar to
 * the largest visible volume and picks its brush by the coloring mode. Moving averages are kept in
 * a dictionary keyed by history position. CalculateMovingAverages rebuilds that dictionary on a
 * background task and swaps it in whole, while history events only mark it dirty so
 * UpdateMovingAverage can refresh the newest entry. Subscribe, Unsubscribe and the isSubscribed
 * flag keep the event handlers attached to the current history only while the volume is visible.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using ll = j.ll;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;
    using TradingPlatform.PresentationLayer;
    using TradingPlatform.PresentationLayer.Plugins;

    /// <summary>
    /// Renderer for the volume bars
    /// </summary>
    public class ChartVolumeBarsRenderer : ChartBaseRenderer, IVolumeBarsRenderer, IInstrumentableRenderer
    {
        private bool abbreviateVolumes;

        private Symbol instrument;

        /// <summary>
        /// Selects which value GetVolume and the moving averages read: PriceType.Volume or
        /// PriceType.QuoteAssetVolume, as chosen in the settings selector.
        /// </summary>
        private PriceType priceType;

        private ChartCashItemSeriesSettings cashItemSeriesSeetings;
        /// <summary>
        /// History of the current series, cached by the EvnorixChartSeries setter so that
        /// Unsubscribe detaches from the same object Subscribe attached to.
        /// </summary>
        private HistoricalData historicalData;
        /// <summary>
        /// Moving average per history position, counted from the beginning. Draw looks entries up
        /// by BaseIntervalIndex and treats a missing key as no average. The background calculation
        /// replaces the whole dictionary rather than editing it.
        /// </summary>
        private Dictionary<int, double> dictMovingAverages;
        /// <summary>
        /// Source for the running moving-average task. CancelMovingAveragesCalculation cancels it
        /// and stores a fresh one here before each new run.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// ThemeChanged creates these brushes with alpha 50 over the theme colors. The settings
        /// setter later changes their colors in place.
        /// </summary>
        private SolidBrush volumeSolidBrushGeneric;
        private SolidBrush volumeSolidBrushClosePrevSellOpenBuy;
        private SolidBrush volumeSolidBrushClosePrevBuyOpenSell;
        private Pen movingAveragePen;
        private Font volumeFont;
        private SolidBrush volumeBarFont;
        private ColorStyleWidth movingAverageLine;
        /// <summary>
        /// True once Subscribe has run, even if there was no history to attach to. It prevents the
        /// handlers from being attached or detached twice.
        /// </summary>
        private bool isSubscribed;
        /// <summary>
        /// Set by history events and cleared by UpdateMovingAverage, so that method recomputes only
        /// after at least one history event.
        /// </summary>
        private bool dirtyMovingAverage;
        /// <summary>
        /// Off while the background calculation runs, so events that arrive mid-calculation do not
        /// mark the average dirty.
        /// </summary>
        private bool historyItemsUpdatesEnabled;

        /// <inheritdoc />
        public override bool Visible
        {
            // Visibility is stored in the series settings, so without settings the renderer reads
            // as hidden.
            get => this.cashItemSeriesSeetings?.showVolume ?? false;

            set
            {
                if (this.cashItemSeriesSeetings != null)
                    this.cashItemSeriesSeetings.showVolume = value;
                // Turning on attaches the history handlers and starts a full moving-average
                // rebuild. Turning off only detaches them and leaves the last computed averages in
                // place.
                if (value)
                {
                    Subscribe();
                    CalculateMovingAverages();
                }
                else
                {
                    Unsubscribe();
                }
            }
        }

        /// <inheritdoc />
        public bool AbbreviateVolumes
        {
            get
            {
                return this.abbreviateVolumes;
            }

            set
            {
                this.abbreviateVolumes = value;
            }
        }

        /// <inheritdoc />
        public ChartCashItemSeries EvnorixChartSeries
        {
            get
            {
                return (ChartCashItemSeries)this.Series;
            }

            set
            {
                // Detach before replacing the series. At this point historicalData still points at
                // the old history, so the handlers are removed from the object they were added to.
                Unsubscribe();
                this.Series = value;
                this.historicalData = EvnorixChartSeries?.CashItem?.historicalData;
                if (Visible)
                {
                    Subscribe();
                    CalculateMovingAverages();
                }
            }
        }

        /// <inheritdoc />
        public Symbol Instrument
        {
            get => this.instrument;
            set => this.instrument = value;
        }

        internal bool ShowVolumeMarker { get; private set; }

        internal int VolumeHeightPercent { get; private set; }

        internal VolumeColoringMode VolumeColoringMode { get; private set; }

        internal bool IsMovingAverageActive { get; private set; }

        internal int MovingAveragePeriod { get; private set; }

        /// <summary>
        /// Setting the color disposes the previous brush and creates a new one. Reading it before
        /// any brush exists gives Color.Empty.
        /// </summary>
        internal Color VolumeBarFontColor
        {
            get => this.volumeBarFont?.Color ?? Color.Empty;
            private set
            {
                this.volumeBarFont?.Dispose();
                this.volumeBarFont = new SolidBrush(value);
            }
        }

        internal ColorStyleWidth MovingAverageLine
        {
            get => this.movingAverageLine;
            // Copies the new values into the existing movingAverageLine object, then rebuilds the
            // pen from them and applies the line style through Utils.ProcessPen.
            private set
            {
                this.movingAveragePen?.Dispose();
                this.movingAverageLine.ApplyFromClone(value);
                this.movingAveragePen = new Pen(this.movingAverageLine.Color, (float)this.movingAverageLine.Width);
                Utils.ProcessPen(this.movingAveragePen, MovingAverageLine.Style);
            }
        }

        /// <summary>
        /// Renderer for the volume bars
        /// </summary>
        /// <param name="cashSettings">Settings of the cash item series</param>
        public ChartVolumeBarsRenderer(ChartCashItemSeriesSettings cashSettings)
        {
            // Defaults: fixed coloring, marker shown, moving average off with a period of 21, and
            // bars up to 30 percent of the window height. Brushes and font are set later in
            // ThemeChanged.
            this.cashItemSeriesSeetings = cashSettings;
            this.VolumeColoringMode = VolumeColoringMode.Fixed;
            this.IsMovingAverageActive = false;
            this.ShowVolumeMarker = true;
            this.MovingAveragePeriod = 21;
            this.priceType = PriceType.Volume;
            this.VolumeHeightPercent = 30;
            this.movingAverageLine = new ColorStyleWidth(Color.Blue, LineStyle.Solid, 1);
            this.dictMovingAverages = new Dictionary<int, double>();
        }

        /// <inheritdoc />
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible) { return; }

            try
            {
                var chartParams = advParams as ChartRendererDrawingAdvancedParams;
                // Needs the chart from the advanced parameters; without it nothing is drawn.
                if (chartParams == null || chartParams.EvnorixChart == null)
                    return;
                var chartDrawingType = chartParams.EvnorixChart.Model.ChartDrawingType;
                // The line break and Kagi drawing types get no volume bars.
                if (chartDrawingType == ChartDrawingType.LinesBreak || chartDrawingType == ChartDrawingType.Kagi)
                {
                    return;
                }

                var screenData = chartParams.EvnorixChart.MainCashItemSeries.ChartScreenData;
                // Bars are scaled to the largest volume among visible items that have a history
                // item. If no item has one, Max throws on the empty sequence and the catch below
                // ends the draw quietly. A maximum of zero or less also draws nothing, which keeps
                // the divisions below from dividing by zero.
                var maxVolume = screenData.Where(_ => _.HistoryItem != null).Max(GetVolume);
                if (maxVolume <= 0)
                    return;

                // Clipping to the window lets the moving-average line run past the edges without
                // drawing outside the window.
                gr.SetClip(window.ClientRectangle);

                // Example: a 200 px window at 30 percent gives 60 px for the tallest bar.
                float chartMaxHeight = window.ClientRectangle.Height * VolumeHeightPercent / 100f;
                float barLength = (float)window.XScale;
                // Each bar is one pixel narrower than its slot to leave a gap, but never narrower
                // than 1 px. With XScale 5 a bar is 4 px wide; with XScale 1.5 it is 1 px.
                float barOffset = Math.Max((float)window.XScale - 1, 1);
                // Starts at the right edge. The loop steps left by one slot before placing each
                // bar, so the newest bar sits in the last slot.
                float barX = window.ClientRectangle.Right;
                // The int arithmetic truncates before the conversion, so a 255 px window at 30
                // percent gives 76 here while chartMaxHeight is 76.5. The moving-average points
                // and the marker are scaled with this value.
                double volumeHeightPercentRaw = window.ClientRectangle.Height * VolumeHeightPercent / 100;

                var movingAveragePoints = new List<PointF>();
                // Walks from newest to oldest so barX can step back from the right edge.
                // Moving-average points are collected in the same right-to-left order.
                for (int i = screenData.Count - 1; i >= 0; i--)
                {
                    var cacheScreenData = screenData[i];
                    barX -= barLength;

                    // Empty slots still use up their width, which keeps later bars aligned with
                    // their slots.
                    if (cacheScreenData.HistoryItem == null) { continue; };

                    var volume = GetVolume(cacheScreenData);
                    // Example: with 60 px available and maxVolume 1000, a volume of 250 gives a 15
                    // px bar whose top is at Bottom - 15.
                    var volumeBarHeight = (float)(volume * chartMaxHeight / maxVolume);
                    var currentBar = new RectangleF()
                    {
                        X = barX,
                        Width = barOffset,
                        Height = volumeBarHeight,
                        Y = window.ClientRectangle.Bottom - volumeBarHeight,
                    };

                    // The oldest visible bar has no neighbour, so double.MinValue makes its volume
                    // count as higher in ByDifference mode.
                    var prevVolume = i - 1 >= 0 ? GetVolume(screenData[i - 1]) : double.MinValue;
                    // -1 marks a bar without a computed average. In moving-average mode
                    // GetVolumeBarColor then falls back to the generic brush.
                    var movingAverage = dictMovingAverages.ContainsKey(cacheScreenData.BaseIntervalIndex)
                        ? dictMovingAverages[cacheScreenData.BaseIntervalIndex] : -1;

                    var volumeSolidBrush = GetVolumeBarColor(cacheScreenData.Open, cacheScreenData.Close, prevVolume, volume, movingAverage);
                    gr.FillRectangle(volumeSolidBrush, currentBar);

                    DrawVolumeValue(gr, currentBar, volume, chartParams.formattedValueProvider);

                    // The point is placed at the horizontal center of the bar, at the average's
                    // height on the same scale as the bars.
                    if (IsMovingAverageActive && dictMovingAverages.ContainsKey(cacheScreenData.BaseIntervalIndex))
                    {
                        movingAveragePoints.Add(new PointF()
                        {
                            X = barX + barOffset / 2f,
                            Y = (float)(window.ClientRectangle.Bottom - dictMovingAverages[cacheScreenData.BaseIntervalIndex] * volumeHeightPercentRaw / maxVolume)
                        });
                    }
                }

                // The marker needs at least two history items: the newest and the one before it,
                // counted from the end. It is queued in DrawPointers for the chart to draw rather
                // than drawn here, with its height and color computed the same way as a bar's.
                if (ShowVolumeMarker && historicalData?.Count > 1)
                {
                    var historyItem = historicalData[0, SeekOriginHistory.End];
                    var volume = historyItem[priceType];

                    var prevVolume = historicalData[1, SeekOriginHistory.End][priceType];
                    // The newest item's average is keyed by Count - 1, the same key
                    // UpdateMovingAverage writes.
                    var movingAverage = this.dictMovingAverages.ContainsKey(historicalData.Count - 1)
                        ? dictMovingAverages[historicalData.Count - 1] : -1;

                    // Plain volume is formatted as a quantity for the chart's symbol, in lots when
                    // the chart displays lots. Quote asset volume is formatted as a plain value.
                    var quantityString = priceType == PriceType.Volume
                        ? chartParams.formattedValueProvider?.FormatQuantity(volume, chartParams.Symbol, Chart.DisplayQuantityInLots)
                        : chartParams.formattedValueProvider?.FormatValue(volume);

                    var offsetY = (int)(window.ClientRectangle.Bottom - volume * volumeHeightPercentRaw / maxVolume);
                    var currentVolumeColor = GetVolumeBarColor(historyItem[PriceType.Open], historyItem[PriceType.Close], prevVolume, volume, movingAverage);

                    chartParams.DrawPointers.Add(new DrawPointer(DrawPointerTypeEnum.Indicator, -1, currentVolumeColor, null, quantityString, null, null, null, offsetY, -1));
                }

                if (IsMovingAverageActive && movingAveragePoints.Count > 0)
                {
                    var oldSmoothingMode = gr.SmoothingMode;
                    gr.SmoothingMode = SmoothingMode.AntiAlias;
                    // The points run right to left. The average just after the newest visible bar
                    // is put first, one slot beyond the right edge, and the one just before the
                    // oldest bar is put last, one slot beyond the left edge. This carries the line
                    // to both window edges, and the clip trims the overhang. An index of -1 skips
                    // the extension.
                    int lastIndex = screenData[screenData.Count - 1].BaseIntervalIndex;
                    if (lastIndex != -1 && this.dictMovingAverages.ContainsKey(lastIndex + 1))
                    {
                        movingAveragePoints.Insert(0, new PointF()
                        {
                            X = window.ClientRectangle.Right + barLength + barOffset / 2f,
                            Y = (int)(window.ClientRectangle.Bottom - Math.Abs(dictMovingAverages[lastIndex + 1]) * volumeHeightPercentRaw / maxVolume)
                        });
                    }
                    int firstIndex = screenData[0].BaseIntervalIndex;
                    if (firstIndex != -1 && this.dictMovingAverages.ContainsKey(firstIndex - 1))
                    {
                        movingAveragePoints.Add(new PointF()
                        {
                            X = window.ClientRectangle.Left - barLength + barOffset / 2f,
                            Y = (int)(window.ClientRectangle.Bottom - Math.Abs(dictMovingAverages[firstIndex - 1]) * volumeHeightPercentRaw / maxVolume)
                        });
                    }

                    gr.DrawLines(movingAveragePen, movingAveragePoints.ToArray());
                    // Restores the caller's smoothing mode so anything drawn afterwards is not
                    // affected by the anti-aliasing set here.
                    gr.SmoothingMode = oldSmoothingMode;
                    movingAveragePoints.Clear();
                }

            }
            catch
            {
            }
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // Detaches the events and stops any running calculation before dropping the cached
            // averages.
            Unsubscribe();
            CancelMovingAveragesCalculation();

            this.dictMovingAverages.Clear();

            base.Dispose();
        }

        /// <inheritdoc />
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // Brushes, font and moving-average line are rebuilt from the current theme only when
            // Utils.ResetLayouts is set.
            if (Utils.ResetLayouts)
            {
                this.volumeSolidBrushGeneric = new SolidBrush(Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.PrimaryTextColor));
                this.volumeSolidBrushClosePrevSellOpenBuy = new SolidBrush(Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.BuyColor)); // grow
                this.volumeSolidBrushClosePrevBuyOpenSell = new SolidBrush(Color.FromArgb(50, ThemeManager.Instance.CurrentTheme.SellColor)); // fall
                VolumeBarFontColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
                this.volumeFont = Resources.Fonts.Regular1125F;
                this.MovingAverageLine = new ColorStyleWidth(ThemeManager.Instance.CurrentTheme.AccentColor, LineStyle.Solid, 1);
            }
        }

        /// <summary>
        /// Refreshes only the newest moving average after history events, instead of doing a full
        /// rebuild. It sums the last MovingAveragePeriod values counted from the end and stores
        /// their mean under Count - 1, the key the full calculation uses for the newest item.
        /// Example: period 3 with last volumes 30, 40 and 50 stores 40. With fewer items than the
        /// period nothing is stored, though the dirty flag is still cleared.
        /// </summary>
        internal void UpdateMovingAverage()
        {
            if (!Visible || !this.dirtyMovingAverage)
                return;
            this.dirtyMovingAverage = false;
            var historicalData = this.EvnorixChartSeries.CashItem.historicalData;
            if (historicalData.Count < this.MovingAveragePeriod)
                return;

            double sum = 0;
            for (int i = 0; i < this.MovingAveragePeriod; i++)
            {
                sum += historicalData[i, SeekOriginHistory.End][this.priceType];
            }

            this.dictMovingAverages[historicalData.Count - 1] = sum / this.MovingAveragePeriod;
        }

        /// <summary>
        /// Draws the bar's value only when the text fits with 8 px to spare in width. If the bar is
        /// also tall enough, the text is centered inside it. Otherwise the text's center is placed
        /// half a text height above the bar's top, so it sits just above the bar. A null formatter
        /// or a null result draws nothing.
        /// </summary>
        private void DrawVolumeValue(Graphics gr, RectangleF currentBar, double volume, IFormattedValueProvider formattedValueProvider)
        {
            var quantityString = this.priceType == PriceType.Volume
                ? formattedValueProvider?.FormatQuantity(volume, this.Instrument, Chart.DisplayQuantityInLots)
                : formattedValueProvider?.FormatValue(volume);
            if (quantityString == null)
                return;
            var size = gr.MeasureString(quantityString, volumeFont);
            if (currentBar.Width - 8 > size.Width)
            {
                if (currentBar.Height - 8 > size.Height)
                {
                    gr.DrawString(quantityString, volumeFont, this.volumeBarFont, currentBar, Utils.StringFormatCenterCenter);
                }
                else
                {
                    gr.DrawString(quantityString, volumeFont, this.volumeBarFont, currentBar.X + currentBar.Width / 2, currentBar.Y - size.Height / 2, Utils.StringFormatCenterCenter);
                }
            }
        }

        /// <summary>
        /// Fixed mode uses the generic brush. ByBar compares open and close, and ByDifference
        /// compares the volume with the previous bar's. The remaining mode compares the volume with
        /// the moving average and is skipped when the average is -1. In each mode a rise picks the
        /// buy brush, a fall picks the sell brush and a tie keeps the generic one. Example in
        /// ByDifference: 120 after 100 is buy, 80 after 100 is sell, 100 after 100 is generic.
        /// </summary>
        private SolidBrush GetVolumeBarColor(double barOpen, double barClose, double prevVolume, double volume, double movingAverage)
        {
            var volumeSolidBrush = this.volumeSolidBrushGeneric;
            if (this.VolumeColoringMode != TradingPlatform.PresentationLayer.Renderers.Chart.VolumeColoringMode.Fixed)
            {
                if (this.VolumeColoringMode == TradingPlatform.PresentationLayer.Renderers.Chart.VolumeColoringMode.ByBar)
                {
                    if (barOpen > barClose)
                        volumeSolidBrush = volumeSolidBrushClosePrevBuyOpenSell;
                    else if (barOpen < barClose)
                        volumeSolidBrush = volumeSolidBrushClosePrevSellOpenBuy;
                }
                else if (this.VolumeColoringMode == TradingPlatform.PresentationLayer.Renderers.Chart.VolumeColoringMode.ByDifference)
                {
                    if (volume > prevVolume)
                        volumeSolidBrush = volumeSolidBrushClosePrevSellOpenBuy;
                    else if (volume < prevVolume)
                        volumeSolidBrush = volumeSolidBrushClosePrevBuyOpenSell;
                }
                else if (movingAverage != -1)
                {
                    if (this.VolumeColoringMode == TradingPlatform.PresentationLayer.Renderers.Chart.VolumeColoringMode.ByMovingAverage)
                    {
                        if (volume > movingAverage)
                            volumeSolidBrush = volumeSolidBrushClosePrevSellOpenBuy;
                        else if (volume < movingAverage)
                            volumeSolidBrush = volumeSolidBrushClosePrevBuyOpenSell;
                    }
                }
            }

            return volumeSolidBrush;
        }

        /// <summary>
        /// The flag is set even when historicalData is null. A later Subscribe after the data
        /// appears then does nothing until Unsubscribe resets it, which is why the
        /// EvnorixChartSeries setter unsubscribes first.
        /// </summary>
        private void Subscribe()
        {
            if (!this.isSubscribed)
            {
                if(this.historicalData != null)
                {
                    this.historicalData.NewHistoryItem += HistoricalData_HistoryItem;
                    this.historicalData.HistoryItemUpdated += HistoricalData_HistoryItem;
                }
                this.isSubscribed = true;
            }
        }

        /// <summary>
        /// Removes both handlers only if Subscribe ran, then clears the flag so a later Subscribe
        /// attaches again.
        /// </summary>
        private void Unsubscribe()
        {
            if (this.isSubscribed)
            {
                if (this.historicalData != null)
                {
                    this.historicalData.NewHistoryItem -= HistoricalData_HistoryItem;
                    this.historicalData.HistoryItemUpdated -= HistoricalData_HistoryItem;
                }
                this.isSubscribed = false;
            }
        }

        /// <summary>
        /// Both new and updated history items land here. They only mark the newest average dirty
        /// for UpdateMovingAverage.
        /// </summary>
        private void HistoricalData_HistoryItem(object sender, HistoryEventArgs e)
        {
            if (!this.historyItemsUpdatesEnabled)
                return;
            this.dirtyMovingAverage = true;
        }

        /// <summary>
        /// Rebuilds every moving average on a thread-pool task. The previous run is cancelled
        /// first, and this run captures the token of the new source.
        /// </summary>
        private void CalculateMovingAverages()
        {
            CancelMovingAveragesCalculation();

            var cancel = this.cancellationTokenSource.Token;

            Task.Factory.StartNew(() =>
            {
                // History events are ignored while the full rebuild runs.
                this.historyItemsUpdatesEnabled = false;
                var historicalData = this.EvnorixChartSeries?.CashItem?.historicalData;
                if (historicalData == null)
                    return;

                var res = new Dictionary<int, double>();
                double sum = 0;
                // When there are no more items than the period, the result stays empty and no
                // averages are drawn.
                if (historicalData.Count > this.MovingAveragePeriod)
                {
                    for (int i = 0; i < historicalData.Count; i++)
                    {
                        // Cancellation is checked every 100 items. A cancelled run breaks out, and
                        // its partial result is dropped below.
                        if (i % (100) == 0 && cancel.IsCancellationRequested)
                            break;
                        // Keeps a running window sum: add item i, and once the window is full,
                        // subtract the item that fell out. Example with period 3 and volumes 10,
                        // 20, 30, 40: i=2 stores 60/3 = 20, and i=3 subtracts item 0 and stores
                        // 90/3 = 30. Items before the window fills store their partial sum divided
                        // by the full period, for example 10/3 at i=0.
                        sum += historicalData[i, SeekOriginHistory.Begin][this.priceType];

                        if (i + 1 >= this.MovingAveragePeriod)
                        {
                            var k = i - this.MovingAveragePeriod;
                            if (k >= 0)
                                sum -= historicalData[k, SeekOriginHistory.Begin][this.priceType];
                        }

                        res[i] = sum / MovingAveragePeriod;
                    }
                }
                this.historyItemsUpdatesEnabled = true;
                if (!cancel.IsCancellationRequested)
                {
                    // Replaces the dictionary reference in one write, so Draw sees either the old
                    // set or the new one, never a half-built one.
                    Volatile.Write(ref this.dictMovingAverages, res);
                }
            });
        }

        /// <summary>
        /// Cancelling signals the token the old task captured. A new source is then created for the
        /// next run.
        /// </summary>
        private void CancelMovingAveragesCalculation()
        {
            this.cancellationTokenSource?.Cancel();
            this.cancellationTokenSource = new CancellationTokenSource();
        }
        /// <inheritdoc />
        public override IList<SettingItem> Settings
        {
            get
            {
                // Adds all volume options to the base list and wraps them in one group.
                var group = base.Settings;

                // Items with this relation are enabled only while the visibility checkbox is on.
                SettingItemRelationEnability visibleRelation = new SettingItemRelationEnability(ll.l04001f27a17f4713847b5ac2a481b3dc(), new object[] { true, });
                // Items with this relation follow two parents: the visibility checkbox sets
                // whether they are enabled, and the moving-average checkbox sets whether they are
                // shown.
                SettingItemRelation movingAverageRelation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>()
                {
                    { ll.l04001f27a17f4713847b5ac2a481b3dc(), new List<object>() },
                    { ll.l0ea6f796cc4b29914f66fd7559e2336d(), new List<object>() },
                }, relationParameters =>
                {
                    foreach (var parentItem in relationParameters.RelationValuesByParentItem)
                    {
                        if (parentItem.Key.Name == ll.l04001f27a17f4713847b5ac2a481b3dc())
                            relationParameters.DependentItem.Enabled = (bool)parentItem.Key.Value;
                        if (parentItem.Key.Name == ll.l0ea6f796cc4b29914f66fd7559e2336d())
                            relationParameters.DependentItem.Visible = (bool)parentItem.Key.Value;
                    }
                    return true;
                });

                // SortIndex values set the display order, not the order of the Add calls. The
                // marker checkbox at 20 therefore comes after the moving-average items at 15 to
                // 17.
                group.Add(new SettingItemBoolean(ll.l04001f27a17f4713847b5ac2a481b3dc(), Visible) { SortIndex = 00000, Text = loc._(ll.l002f43a23ab34dbdb5f025589ae0c5e4(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()) });
                var settingsOrigin = group;
                SettingItemSelectorLocalized priceTypeSelector = new SettingItemSelectorLocalized(ll.l43f9368601df4b30ba060a34f14093ad(), (int)this.priceType, new List<SelectItem>() { new SelectItem(ll.l00d88e51c8d14106bc9d3667407a995a(), (int)PriceType.Volume), new SelectItem(ll.l302d4c70866740f48e9e95e6b2de2ec6(), (int)PriceType.QuoteAssetVolume), }, 0);
                priceTypeSelector.Text = loc._(ll.l26c39e33a2354ef187df55b5e3d39541(), default, ll.l414048c3cfff4519a12a15a1c1bc428b());
                priceTypeSelector.SortIndex = 00003;
                settingsOrigin.Add(priceTypeSelector);
                // Bar height is a percentage of the window, limited to 0 through 100.
                SettingItemInteger volumeHeightItem = new SettingItemInteger(ll.lac17bb0a04ec44d486cd87dc7eaa991b(), this.VolumeHeightPercent, 0);
                volumeHeightItem.SortIndex = 00005;
                volumeHeightItem.Maximum = 100;
                volumeHeightItem.Minimum = 0;
                volumeHeightItem.Text = loc._(ll.l65ad8f1209c24a7f87a59e40f7ec72c1(), default, ll.l414048c3cfff4519a12a15a1c1bc428b());
                volumeHeightItem.Relation = visibleRelation;
                settingsOrigin.Add(volumeHeightItem);
                SelectItem byMovingAverageItem = new SelectItem(ll.l09e033ad28d44a45b6f804113cd411d6(), (int)VolumeColoringMode.ByMovingAverage) { Text = loc._(ll.l09e033ad28d44a45b6f804113cd411d6(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()) };
                SelectItem byBarItem = new SelectItem(ll.l4ab42ad03e4f47a9b577f7dc256db239(), (int)VolumeColoringMode.ByBar) { Text = loc._(ll.l4ab42ad03e4f47a9b577f7dc256db239(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()) };
                SelectItem fixedItem = new SelectItem(ll.l30b3f18ed7474aeb88d2baae78ea4e0d(), (int)VolumeColoringMode.Fixed) { Text = loc._(ll.l30b3f18ed7474aeb88d2baae78ea4e0d(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()) };
                SelectItem byDifferenceItem = new SelectItem(ll.lf7f88d7b33ca4e8194aef89881fbce46(), (int)VolumeColoringMode.ByDifference) { Text = loc._(ll.lf7f88d7b33ca4e8194aef89881fbce46(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()) };
                var coloringModeItems = new List<SelectItem>() { byMovingAverageItem, byBarItem, fixedItem, byDifferenceItem, };
                // The selector starts on the item whose value matches the current coloring mode.
                group.Add(new SettingItemSelectorLocalized(ll.lddaf6f467020411684c3f1ea7f0b07f6(), coloringModeItems.First(IsCurrentColoringMode), coloringModeItems) { SortIndex = 00008, Text = loc._(ll.lf5cc189017a448ddb2ec319c0cb2fc93(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemColor(ll.lc3fadec62e294fbf9559cf3238668c6a(), this.volumeSolidBrushGeneric.Color) { SortIndex = 00009, Text = loc._(ll.lfcb9e0f34d784155a761b49d81843b7f(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemColor(ll.l2874a6f433f34aec820925b2efef1cb9(), this.volumeSolidBrushClosePrevSellOpenBuy.Color) { SortIndex = 00010, Text = loc._(ll.l2459f6cb1f554d658b5af9cffdbc0a88(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemColor(ll.l3e7e3f68431e4195b7809bfb5b81e776(), this.volumeSolidBrushClosePrevBuyOpenSell.Color) { SortIndex = 00011, Text = loc._(ll.lf2a3782ac8114126bf2f4a0b07cb9c3e(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemFont(ll.l7705df84cef64044ab0fc04edda013ca(), this.volumeFont) { SortIndex = 00012, Text = loc._(ll.lb642b643b6154987ab9403f3103e9cb9(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemColor(ll.l7c2f9d9300454220b922ddac895386e9(), this.VolumeBarFontColor) { SortIndex = 00013, Text = loc._(ll.l98ad9223d1844d2e81631cb1a2b30dd1(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });

                group.Add(new SettingItemBoolean(ll.l899a189d7cad4aa5ae7740161e2199d8(), ShowVolumeMarker) { SortIndex = 00020, Text = loc._(ll.lecdd93a7cbd94ba792e62851039f2f71(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemBoolean(ll.l0ea6f796cc4b29914f66fd7559e2336d(), this.IsMovingAverageActive) { SortIndex = 00015, Text = loc._(ll.l67ccf244f4fd4a8f9dbad454e9417def(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = visibleRelation });
                group.Add(new SettingItemLineOptions(ll.l2f218da94e07410eb985c0323682c1e2(), new LineOptions() { Color = this.movingAverageLine.Color, LineStyle = this.movingAverageLine.Style, Width = this.movingAverageLine.Width, WithCheckBox = false }, 00016) { Text = loc._(ll.l2af28816334646c68133ed73277e8b53(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = movingAverageRelation });
                // The period must be at least 1, because the averages divide by it.
                SettingItemInteger movingAveragePeriodItem = new SettingItemInteger(ll.l84414d91e4b148b99a41298151d7fe59(), this.MovingAveragePeriod, 00017) { Minimum = 1, Text = loc._(ll.l9bb8b74256cb4637a2e1947dbead9385(), default, ll.l414048c3cfff4519a12a15a1c1bc428b()), Relation = movingAverageRelation };
                group.Add(movingAveragePeriodItem);

                // The group is always visible for symbols whose volume type is Delta; otherwise it
                // is optional.
                SettingItemGroup volumeGroup = new SettingItemGroup(ll.l3c163d35f0b74b5ca40a9812522c23c9(), group, 0) { VisibilityMode = Instrument?.VolumeType != SymbolVolumeType.Delta ? VisibilityMode.Optional : VisibilityMode.AlwaysVisible };
                return new List<SettingItem>() { volumeGroup };
            }

            set
            {
                // Values are read back from the same group by the same item names the getter uses.
                base.Settings = value;
                var settingsHolder = new SettingsHolder(value);

                if (settingsHolder.TryGetValue(ll.l3c163d35f0b74b5ca40a9812522c23c9(), out var settingsItem))
                {
                    var settingsCategoryItem = new SettingsHolder((List<SettingItem>)settingsItem.Value);

                    // Visibility is applied first; turning it on starts a rebuild with the current
                    // price type and period. Later steps that change either value start another
                    // rebuild, which cancels the one before.
                    if (settingsCategoryItem.TryGetValue(ll.l04001f27a17f4713847b5ac2a481b3dc(), out settingsItem)) { this.Visible = (bool)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l43f9368601df4b30ba060a34f14093ad(), out settingsItem))
                    {
                        // A new price type rebuilds the averages even while the volume is hidden.
                        this.priceType = (PriceType)settingsItem.GetValue<int>();
                        CalculateMovingAverages();
                    }
                    if (settingsCategoryItem.TryGetValue(ll.lac17bb0a04ec44d486cd87dc7eaa991b(), out settingsItem)) { this.VolumeHeightPercent = (int)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.lc3fadec62e294fbf9559cf3238668c6a(), out settingsItem)) { this.volumeSolidBrushGeneric.Color = (Color)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l2874a6f433f34aec820925b2efef1cb9(), out settingsItem)) { this.volumeSolidBrushClosePrevSellOpenBuy.Color = (Color)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l3e7e3f68431e4195b7809bfb5b81e776(), out settingsItem)) { this.volumeSolidBrushClosePrevBuyOpenSell.Color = (Color)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.lddaf6f467020411684c3f1ea7f0b07f6(), out settingsItem)) { this.VolumeColoringMode = (VolumeColoringMode)((SelectItem)settingsItem.Value).Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l899a189d7cad4aa5ae7740161e2199d8(), out settingsItem)) { this.ShowVolumeMarker = (bool)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l7705df84cef64044ab0fc04edda013ca(), out settingsItem)) { this.volumeFont = (Font)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l7c2f9d9300454220b922ddac895386e9(), out settingsItem)) { this.VolumeBarFontColor = (Color)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l0ea6f796cc4b29914f66fd7559e2336d(), out settingsItem)) { this.IsMovingAverageActive = (bool)settingsItem.Value; }
                    if (settingsCategoryItem.TryGetValue(ll.l84414d91e4b148b99a41298151d7fe59(), out settingsItem)) 
                    { 
                        this.MovingAveragePeriod = (int)settingsItem.Value;
                        // A new period rebuilds the averages only while visible.
                        if (Visible)
                            CalculateMovingAverages();
                    }
                    if (settingsCategoryItem.TryGetValue(ll.l2f218da94e07410eb985c0323682c1e2(), out settingsItem)) 
                    {
                        var customLine = (LineOptions)settingsItem.Value;
                        // The MovingAverageLine setter copies these values into the existing line
                        // and rebuilds the pen.
                        var clone = new ColorStyleWidth(customLine.Color, customLine.LineStyle, customLine.Width);
                        this.MovingAverageLine = clone;
                    }
                }
            }
        }

        /// <summary>
        /// Picks plain or quote asset volume from the screen item, according to priceType.
        /// </summary>
        private double GetVolume(ChartCashItemSeriesCacheScreenData p) => this.priceType == PriceType.Volume ? p.Volume : p.QuoteAssetVolume;

        private bool IsCurrentColoringMode(SelectItem item)
        {
            return (int)item.Value == (int)this.VolumeColoringMode;
        }
    }
}
