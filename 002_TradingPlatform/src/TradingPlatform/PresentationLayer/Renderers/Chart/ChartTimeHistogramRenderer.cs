/*
 * Draws a column per visible bar for one volume analysis field along the bottom of the chart
 * window, scaled so the largest absolute value fills a set percentage of the window height. Draw
 * finds that maximum, then builds one render item chosen by the field and walks the bars from
 * right to left. It reuses that item for every bar, setting its history item and x position each
 * time. Column colours come from the settings' coloring manager, using per-time maximums from a
 * max value provider. The chart's sessions, time zone and history are handed to that provider
 * before it recalculates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keeps its own histogram settings next to the base renderer's and draws nothing until it is
    /// made visible.
    /// </summary>
    public class ChartTimeHistogramRenderer : VolumeAnalysisBaseRenderer
    {
        /// <summary>
        /// The base renderer's on/off switch (its Visible setting), the text before its caption and
        /// the name of the height setting.
        /// </summary>
        private const string VOLUME_ANALYSIS_ENABLED = nameof(Visible);
        private const string MODE = "Mode";
        /// <summary>
        /// The same string names the height item built in the Settings getter and is looked up by
        /// name in the setter, so both sides must keep it.
        /// </summary>
        private const string MaximumWindowsHeightPercent = "MaximumWindowsHeightPercent";

        public const string RENDERER_NAME = "Time histogram";

        private const float Y_WINDOW_PADDING = 1;
        /// <summary>
        /// Subtracted from each column's width so neighbouring columns keep a gap; an XScale of 8
        /// gives 7-pixel columns, and the width never drops below 1.
        /// </summary>
        private const float X_WINDOW_PADDING = 1;

        private readonly Chart _docChart;

        private readonly TimeHistogramRendererSettings _histogramSettings;

        public TimeHistogramRendererSettings HistogramSettings => _histogramSettings;

        internal VolumeAnalysisMaxValueProvider MaxValueProvider => HistogramSettings.MaxValueProvider;

        public override bool StoreSettingsManually { get; } = true;

        /// <summary>
        /// A new renderer starts hidden, with default histogram settings.
        /// </summary>
        public ChartTimeHistogramRenderer(Chart chart)
            : base(chart)
        {
            this._docChart = chart;
            this.Visible = false;
            _histogramSettings = new TimeHistogramRendererSettings();
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible
                || this._docChart.MainCashItemSeries == null)
                return;


            // Only the bars on screen are measured and drawn.
            var chartBars = _docChart.MainCashItemSeries.ChartScreenData;

            // The tallest column is scaled to this value; every other column is drawn in
            // proportion to it.
            double maxValue = Get(chartBars, HistogramSettings.Field);

            if (maxValue.IsNanOrDefault())
                return;

            float xScale = (float)window.XScale;

            // Height of the band the histogram may use; a 400-pixel window at 25 percent gives 100
            // pixels.
            float windowHeight = (float)window.ClientRectangle.Height * HistogramSettings.HeightPercent / 100f;

            float x;
            TimeHistogramRenderItem histogramTimeItem;
            // Under volume-based aggregation the columns are not drawn. A warning is centred in
            // the bottom band instead, and the method returns before base.Draw.
            if (this._docChart.Model.Aggregation is HistoryAggregationVolume)
            {
                Rectangle rectangle = window.ClientRectangle;
                rectangle.Y = rectangle.Bottom - (int)windowHeight;
                rectangle.Height = (int)windowHeight;

                gr.DrawString(MessageTexts.POSITION_NOT_SUPPORTED, _docChart.Font, new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor), rectangle, Utils.StringFormatCenterCenter);
                return;
            }
            // One item is made per Draw and reused for every bar, because its width comes from
            // this window's XScale and its field from the settings.
            histogramTimeItem = TimeHistogramRenderItem.CreateTimeHistogramRenderItem(window,HistogramSettings);
            histogramTimeItem.MaxValue = maxValue;

            // x is moved left before each bar is drawn, so with Right 800 and xScale 10 the last
            // bar starts at 790 and the one before it at 780.
            x = window.ClientRectangle.Right;
            for (int i = chartBars.Count - 1; i >= 0; i--)
            {
                x -= xScale;
                IHistoryItem item = chartBars[i].HistoryItem;
                // Bars without analysis data are skipped, but x still moves, so each later column
                // stays under its own bar.
                if (item?.VolumeAnalysisData != null)
                {
                    histogramTimeItem.HistoryItem = item;
                    histogramTimeItem.CurrentX = x;
                    histogramTimeItem.Render(gr, _docChart.Model.Symbol, _docChart.CurrentSessionContainer, _docChart.FormattedValueProvider);
                }
            }

            // The base drawing runs after the columns, so it paints over them.
            base.Draw(gr, window, windowsContainer, advParams);
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;

                // The base's Visible switch is relabelled as a mode caption.
                SettingItemBooleanSwitcher item = settings.GetItemByName(VOLUME_ANALYSIS_ENABLED) as SettingItemBooleanSwitcher;
                if (item != null)
                {
                    item.Text = MODE + ": " + MessageTexts.VOLUME_ANALYSIS;
                }

                // Shared unnamed group for the height item and any histogram setting that has no
                // group of its own.
                var headerGroup = new SettingItemSeparatorGroup(string.Empty, 0);

                // Percentage of the window height given to the tallest column, from 0 to 100 in
                // steps of 1.
                var heightPercentItem = new SettingItemInteger(MaximumWindowsHeightPercent, HistogramSettings.HeightPercent)
                {
                    Text = MessageTexts.POSITION_MAXIMUM_WINDOW_HEIGHT_PERCENT,
                    Maximum = 100,
                    Minimum = 0,
                    Increment = 1,
                    SeparatorGroup = headerGroup
                };
                settings.Add(heightPercentItem);

                // The histogram's own items depend on the symbol's volume type.
                IList<SettingItem> timeHistogramSettings = 
                    _histogramSettings.GetLocalizedSettings(SymbolVolumeType, true);

                // Groups already set on an item are kept; only missing ones are filled.
                foreach (SettingItem timeHistogramSetting in timeHistogramSettings)
                    if (timeHistogramSetting.SeparatorGroup == null)
                        timeHistogramSetting.SeparatorGroup = headerGroup;

                settings.AddRange(timeHistogramSettings);

                return settings;
            }
            set
            {
                // The base settings are applied first. The height item is read only if the list
                // contains it, so a list without it keeps the current percentage.
                base.Settings = value;

                var settingsHolder = new SettingsHolder(value);

                if (settingsHolder.TryGetValue(MaximumWindowsHeightPercent, out SettingItem item))
                    HistogramSettings.HeightPercent = (int)item.Value;

                _histogramSettings.Settings = value;
            }
        }

        internal override void ApplyVisibilityShowVolumeProfile(bool visible)
        {
            // Visibility is changed through the chart's command processor rather than by setting
            // Visible directly.
            _docChart.CommandProcessor.ExecuteCommand(new SetTimeHistogramVisibilityChartCommand(_docChart, visible));
        }

        /// <summary>
        /// Largest value of the field over the visible bars, used as the full-height reference. It
        /// takes the absolute value, as the bars do, so a strongly negative value of a signed field
        /// can set the scale. If no visible bar has analysis data, the result stays double.MinValue.
        /// </summary>
        private double Get(ChartCashItemSeriesCacheScreenDataStorage chartBars, VolumeAnalysisField field)
        {
            double result = double.MinValue;
            for (int i = 0; i < chartBars.Count; i++)
            {
                if (chartBars[i].volumeAnalysisData != null)
                {
                    double current = Math.Abs(Get(chartBars[i], field));
                    result = Math.Max(result, current);
                }
            }
            return result;
        }

        private double Get(ChartCashItemSeriesCacheScreenData chartBar, VolumeAnalysisField field)
        {
            // The cumulative field is read from the bar's history item rather than from the
            // analysis totals. The caller still asks only bars that have analysis data.
            if (field == VolumeAnalysisField.Cumulative)
                return chartBar.HistoryItem[PriceType.Cumulative];

            return chartBar.volumeAnalysisData.Total.GetValue(field);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // The coloring manager may be absent, and then only the base reacts to the theme.
            HistogramSettings.ColoringManager?.OnThemeChanged();
        }

        internal void OnCurrentSessionDetected(bool isOpen)
        {
            if (_docChart == null)
                return;

            // The provider takes the chart's sessions and history. The time zone falls back to the
            // platform's selected zone when the model or its zone is missing.
            MaxValueProvider.SessionContainer = _docChart.Model?.SessionsContainer;
            MaxValueProvider.TimeZone = _docChart.Model?.CurrentTimeZone ?? Core.Instance.TimeUtils.SelectedTimeZone;
            MaxValueProvider.HistoricalData = _docChart.MainCashItemSeries?.CashItem?.historicalData;
        }

        internal void RecalculateMaxValues()
        {
            MaxValueProvider.RecalculateMaxValues();
        }

        /// <summary>
        /// The histogram draws the main series' volume analysis, which the renderers set
        /// calculates; a reload takes the chart's sessions and history again and recalculates the
        /// maximums the columns are scaled to.
        /// </summary>
        public void Reload(bool forceReload)
        {
            // The provider's sources are set before the recalculation, so the maximums are taken
            // from the current chart.
            OnCurrentSessionDetected(true);
            RecalculateMaxValues();
        }

        /// <summary>
        /// Nothing of its own is loading (the calculation is the set's); the maximums are kept.
        /// </summary>
        public void CancelLoading()
        {
        }

        internal void OnCurrentHistoryItemChanged()
        {
            // A hidden histogram does not ask the provider to check for updates.
            if (!Visible)
                return;

            MaxValueProvider.CheckIfUpdateRequired();
        }

        /// <summary>
        /// Draws the column and label for one bar at a time. Draw sets HistoryItem and CurrentX
        /// before each Render, and the subclasses change how the value is read, placed and
        /// coloured.
        /// </summary>
        private class TimeHistogramRenderItem
        {
            private IHistoryItem _historyItem;

            public IHistoryItem HistoryItem
            {
                get => _historyItem;
                // TimeLeft is cached from the item, and later used for session checks and colour
                // maximums; Draw assigns only items it has already checked for analysis data.
                set
                {
                    _historyItem = value;
                    TimeLeft = value.TimeLeft;
                }
            }

            public DateTime TimeLeft { get; private set; }

            public double MaxValue { get; set; }

            public float CurrentX { get; set; }

            /// <summary>
            /// Same band height as Draw computes; the delta item halves it.
            /// </summary>
            public virtual float MaxHeight => (float)_windowToRender.ClientRectangle.Height * _settings.HeightPercent / 100f;

            protected virtual double Value => HistoryItem.VolumeAnalysisData.Total.GetValue(_settings.Field);

            protected readonly ChartWindow _windowToRender;
            protected readonly TimeHistogramRendererSettings _settings;
            protected RectangleF rectangle;

            /// <summary>
            /// Shared by every item: text is centred horizontally and aligned to the bottom of its
            /// rectangle.
            /// </summary>
            protected static readonly StringFormat _stringFormatHorCenter = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Far,
            };

            /// <summary>
            /// The width is fixed here from the window's XScale; only X, Y and Height change per
            /// bar.
            /// </summary>
            protected TimeHistogramRenderItem(ChartWindow window, TimeHistogramRendererSettings settings)
            {
                _windowToRender = window;
                _settings = settings;
                rectangle = new RectangleF
                {
                    Width = Math.Max((float)_windowToRender.XScale - X_WINDOW_PADDING, 1)
                };
            }

            /// <summary>
            /// CumulativeDelta gets a column split into buy and sell parts; DeltaH1, DeltaH2 and
            /// DeltaH3 get a column that can grow both ways; Cumulative reads the cumulative price;
            /// every other field uses this class.
            /// </summary>
            public static TimeHistogramRenderItem CreateTimeHistogramRenderItem(ChartWindow window, TimeHistogramRendererSettings settings)
            {
                switch (settings.Field)
                {
                    case VolumeAnalysisField.CumulativeDelta:
                        return new DeltaPositiveNegativeTimeHistogramRenderItem(window, settings)
                        {
                            PositiveField = VolumeAnalysisField.BuyVolume,
                            NegativeField = VolumeAnalysisField.SellVolume
                        };
                    case VolumeAnalysisField.DeltaH1:
                        return new DeltaTimeHistogramRenderItem(window, settings);
                    case VolumeAnalysisField.DeltaH2:
                        return new DeltaTimeHistogramRenderItem(window, settings);
                    case VolumeAnalysisField.DeltaH3:
                        return new DeltaTimeHistogramRenderItem(window, settings);
                    case VolumeAnalysisField.Cumulative:
                        return new CumulativeTimeHistogramRenderItem(window, settings);
                }

                return new TimeHistogramRenderItem(window, settings);
            }

            public virtual void Render(Graphics graphics, Symbol symbol, ISessionsContainer sessionsContainer, IFormattedValueProvider formattedValueProvider)
            {
                // Bars outside the sessions are neither filled nor labelled.
                if (!IsShown(sessionsContainer))
                    return;

                // The rectangle must be updated first, because the fill and the label both use it.
                UpdateRectangle();
                PaintRectangle(graphics, symbol, formattedValueProvider);
                PaintText(graphics, symbol, formattedValueProvider);
            }


            protected virtual void UpdateRectangle()
            {
                rectangle.X = CurrentX;
                // The height is the absolute value scaled to MaxHeight. A value of -300 against a
                // maximum of 600, with MaxHeight 100, gives 50 pixels rising from the window's
                // bottom.
                rectangle.Height = (float)(Math.Abs(Value) * MaxHeight / MaxValue);
                rectangle.Y = _windowToRender.ClientRectangle.Bottom - rectangle.Height;
            }

            protected virtual void PaintRectangle(Graphics graphics, Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                // Colour is scaled by the provider's maximum for this field at the bar's time, not
                // by the on-screen maximum used for the height; it is NaN when there is no
                // provider.
                double maxAbsValue = GetMaxValueForRenderer(_settings.MaxValueProvider, _settings.Field, TimeLeft);
                Brush brush = GetPositiveBrush(TimeLeft, Value, _settings, maxValue: maxAbsValue);
                graphics.FillRectangle(brush, rectangle);
            }

            protected virtual string StringPresentationOfValue(Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                return VolumeAnalysisUtils.GetValueString(Value, _settings.Field, symbol, formattedValueProvider);
            }

            protected virtual void PaintStringValue(Graphics graphics, string stringValue, SizeF stringSize)
            {
                // Labels wider than the column are not drawn.
                if (stringSize.Width < rectangle.Width)
                {
                    var rect = rectangle;
                    // A label taller than the column is moved to sit on top of it. With the top at
                    // 380 and a 14-pixel label, its rectangle runs from 366 to 380.
                    if (stringSize.Height > rectangle.Height)
                    {
                        rect.Height = stringSize.Height;
                        rect.Y = Math.Abs(rectangle.Top - rect.Height);
                    }
                    double maxAbsValue = GetMaxValueForRenderer(_settings.MaxValueProvider, _settings.Field, TimeLeft);
                    graphics.DrawString(stringValue, _settings.Font, GetStringBrush(TimeLeft, Value, _settings, maxValue: maxAbsValue), rect, _stringFormatHorCenter);
                }
            }
            protected virtual void PaintText(Graphics graphics, Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                string stringValue = StringPresentationOfValue(symbol, formattedValueProvider);
                SizeF SizeF = graphics.MeasureString(stringValue, _settings.Font);
                PaintStringValue(graphics, stringValue, SizeF);
            }

            /// <summary>
            /// The last argument is 0 here and for the split item's buy part, and 1 for its sell
            /// part.
            /// </summary>
            protected virtual Brush GetPositiveBrush(DateTime timeLeft, double value, TimeHistogramRendererSettings settings, double maxValue)
                => (Brush)settings.ColoringManager.GetBackBrush(timeLeft.Ticks, value, maxValue, 0);

            protected virtual Brush GetStringBrush(DateTime timeLeft, double value, TimeHistogramRendererSettings settings, double maxValue)
                => (Brush)settings.ColoringManager.GetTextBrush(timeLeft.Ticks, value, maxValue, 0);

            protected virtual double GetMaxValueForRenderer(VolumeAnalysisMaxValueProvider maxValueProvider, VolumeAnalysisField field, DateTime dateTime)
            {
                return maxValueProvider?.GetMaxValue(field, dateTime.Ticks) ?? double.NaN;
            }

            protected virtual bool IsShown(ISessionsContainer sessionsContainer)
            {
                // Without a sessions container every bar is shown; otherwise only bars whose
                // TimeLeft falls inside a session.
                if (sessionsContainer == null)
                    return true;

                return sessionsContainer.ContainsDate(TimeLeft);
            }

        }

        /// <summary>
        /// Splits the column into buy volume at the bottom and sell volume on top, in proportion to
        /// their sum, and draws each part's label inside PaintRectangle.
        /// </summary>
        private class DeltaPositiveNegativeTimeHistogramRenderItem : TimeHistogramRenderItem
        {
            public VolumeAnalysisField PositiveField { get; set; }

            /// <summary>
            /// Null when there is no history item or no analysis data, and then nothing is painted.
            /// </summary>
            private double? PositiveValue => HistoryItem?.VolumeAnalysisData?.Total.GetValue(PositiveField);
            public VolumeAnalysisField NegativeField { get; set; }

            private double? NegativeValue => HistoryItem?.VolumeAnalysisData?.Total.GetValue(NegativeField);

            public DeltaPositiveNegativeTimeHistogramRenderItem(ChartWindow window, TimeHistogramRendererSettings settings) : base(window, settings)
            {
            }

            protected override void PaintRectangle(Graphics graphics, Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                var positiveValue = PositiveValue;
                var negativeValue = NegativeValue;

                var originalRectangle = rectangle;

                if(!(positiveValue.HasValue && negativeValue.HasValue))
                    return;

                // Despite its name, this is the sell part's height in pixels. A 100-pixel column
                // with buy 300 and sell 100 gets 25 pixels of sell on top and 75 of buy below.
                float deltaPercentage = (float)(rectangle.Height * (negativeValue.Value / (positiveValue.Value + negativeValue.Value)));

                float rectangleHeight = rectangle.Height - deltaPercentage;

                bool valuesExceedsRectangleHeight = false;

                double maxValuePositiveField = GetMaxValueForRenderer(_settings.MaxValueProvider, PositiveField, TimeLeft);
                var greenBrush = _settings.ColoringManager.GetBackBrush(TimeLeft.Ticks, positiveValue.Value, maxValuePositiveField, 0);
                // Draw positive field from bottom to up
                graphics.FillRectangle((Brush)greenBrush, rectangle.X, rectangle.Y + deltaPercentage, rectangle.Width, rectangleHeight);

                string positiveText = VolumeAnalysisUtils.GetValueString(positiveValue.Value, PositiveField, symbol, formattedValueProvider);

                SizeF positiveSize = graphics.MeasureString(positiveText, _settings.Font);

                // The buy label is made as tall as its text and placed at the column's bottom.
                if (positiveSize.Width < rectangle.Width)
                {
                    originalRectangle.Height = positiveSize.Height;
                    originalRectangle.Y = rectangle.Bottom - originalRectangle.Height;

                    // If the label is taller than the whole column or the buy part, it is moved
                    // above the column top, and the flag records this for the sell label.
                    if (originalRectangle.Height > rectangle.Height || originalRectangle.Height > rectangleHeight)
                    {
                        valuesExceedsRectangleHeight = true;
                        originalRectangle.Y = Math.Abs(rectangle.Top - originalRectangle.Height);
                    }

                    // Once the label has left the column, the text brush is asked for value 0
                    // instead of the buy value.
                    double positiveValueForColoring = valuesExceedsRectangleHeight ? 0 : positiveValue.Value;

                    greenBrush = _settings.ColoringManager.GetTextBrush(TimeLeft.Ticks, positiveValueForColoring, maxValuePositiveField, 0);

                    graphics.DrawString(positiveText, _settings.Font, (Brush)greenBrush, originalRectangle, new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                }

                double maxValueNegativeField = GetMaxValueForRenderer(_settings.MaxValueProvider, NegativeField, TimeLeft);
                var redBrush = _settings.ColoringManager.GetBackBrush(TimeLeft.Ticks, negativeValue.Value, maxValueNegativeField, 1);

                // The sell part fills the column from its top down by its own height.
                graphics.FillRectangle((Brush)redBrush, rectangle.X, rectangle.Y, rectangle.Width, deltaPercentage);
                string negativeText = VolumeAnalysisUtils.GetValueString(negativeValue.Value, NegativeField, symbol, formattedValueProvider);

                SizeF negativeSize = graphics.MeasureString(negativeText, _settings.Font);

                if (negativeSize.Width < rectangle.Width)
                {
                    originalRectangle.Height = negativeSize.Height;

                    // If the buy label already sits above the column, the sell label is stacked
                    // directly above it.
                    if (valuesExceedsRectangleHeight)
                    {
                        originalRectangle.Y = originalRectangle.Y - originalRectangle.Height;
                    }
                    else if (originalRectangle.Height > deltaPercentage)
                    {
                        valuesExceedsRectangleHeight = true;
                        originalRectangle.Y = Math.Abs(rectangle.Top - originalRectangle.Height);
                    }
                    else
                    {
                        // Otherwise the sell label ends at the buy/sell border. With the bottom at
                        // 400, a 75-pixel buy part and a 14-pixel label, it runs from 311 to 325.
                        originalRectangle.Y = Math.Abs(rectangle.Bottom - rectangleHeight - originalRectangle.Height);
                    }

                    double negativePositiveValueForColoring = valuesExceedsRectangleHeight ? 0 : negativeValue.Value;
                    redBrush = _settings.ColoringManager.GetTextBrush(TimeLeft.Ticks, negativePositiveValueForColoring, maxValueNegativeField, 1);

                    graphics.DrawString(negativeText, _settings.Font, (Brush)redBrush, originalRectangle, new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                }
            }

            /// <summary>
            /// The split item draws both labels in PaintRectangle, so the base text step does
            /// nothing.
            /// </summary>
            protected override string StringPresentationOfValue(Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                return string.Empty;
            }

            protected override void PaintText(Graphics graphics, Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
            }
        }

        private class DeltaTimeHistogramRenderItem : TimeHistogramRenderItem
        {
            /// <summary>
            /// Half the band, so that outside Standard mode positive and negative columns each fit
            /// on one side of a midline.
            /// </summary>
            public override float MaxHeight => base.MaxHeight / 2;

            public DeltaTimeHistogramRenderItem(ChartWindow window, TimeHistogramRendererSettings settings) : base(window, settings)
            {
            }

            protected override void UpdateRectangle()
            {
                base.UpdateRectangle();

                // Standard mode keeps the base's bottom-aligned column.
                if (_settings.DeltaVisualMode == TimeHistogramRendererDeltaVisualMode.Standard)
                    return;

                // Otherwise the midline is at Bottom minus MaxHeight. With the bottom at 400 and
                // MaxHeight 50, a 25-pixel positive column spans 325 to 350 and a negative one
                // spans 350 to 375.
                if (Value > 0)
                    rectangle.Y = _windowToRender.ClientRectangle.Bottom - rectangle.Height - MaxHeight;
                else
                    rectangle.Y = _windowToRender.ClientRectangle.Bottom - MaxHeight;
            }

            protected override void PaintRectangle(Graphics graphics, Symbol symbol, IFormattedValueProvider formattedValueProvider)
            {
                // Zero counts as positive. The colour maximum comes from the provider's delta
                // maximums for that sign at the bar's time.
                double maxValue = Value >= 0 ? _settings.MaxValueProvider.GetDeltaPositiveFieldValue(_settings.Field, TimeLeft.Ticks)
                    : _settings.MaxValueProvider.GetDeltaNegativeFieldValue(_settings.Field, TimeLeft.Ticks);
                Brush brush = GetPositiveBrush(TimeLeft, Value, _settings, maxValue: maxValue);
                graphics.FillRectangle(brush, rectangle);
            }

            protected override void PaintStringValue(Graphics graphics, string stringValue, SizeF stringSize)
            {
                if (stringSize.Width < rectangle.Width)
                {
                    RectangleF rect = rectangle;
                    double value = Value;
                    // Positive values, and every value in Standard mode, place the label as the
                    // base does.
                    if (value > 0 || _settings.DeltaVisualMode == TimeHistogramRendererDeltaVisualMode.Standard)
                    {
                        if (stringSize.Height > rectangle.Height)
                        {
                            rect.Height = stringSize.Height;
                            rect.Y = Math.Abs(rectangle.Top - rect.Height);
                        }
                    }
                    else
                    {
                        // In the centred mode a negative label is made as tall as its text and,
                        // being bottom-aligned, sits just under the midline. If it is taller than
                        // the column, it moves below the column's bottom.
                        rect.Height = stringSize.Height;

                        if (stringSize.Height > rectangle.Height)
                        {
                            rect.Y = Math.Abs(rectangle.Bottom);
                        }
                    }

                    double maxValue = Value >= 0 ? _settings.MaxValueProvider.GetDeltaPositiveFieldValue(_settings.Field, TimeLeft.Ticks)
                        : _settings.MaxValueProvider.GetDeltaNegativeFieldValue(_settings.Field, TimeLeft.Ticks);
                    Brush brush = GetStringBrush(TimeLeft, value, _settings, maxValue: maxValue);
                    graphics.DrawString(stringValue, _settings.Font, brush, rect, _stringFormatHorCenter);
                }
            }
        }

        private class CumulativeTimeHistogramRenderItem : TimeHistogramRenderItem
        {
            /// <summary>
            /// Read as the outer renderer's Get reads the cumulative field, so heights match the
            /// maximum Draw computed.
            /// </summary>
            protected override double Value => HistoryItem[PriceType.Cumulative];

            public CumulativeTimeHistogramRenderItem(ChartWindow window, TimeHistogramRendererSettings settings)
                : base(window, settings) { }
        }
    }
}
