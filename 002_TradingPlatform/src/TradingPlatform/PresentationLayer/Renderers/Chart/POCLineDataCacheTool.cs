using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A horizontal line at the point of control (the price level with the largest value of
    /// Field) of the volume analysis over Range; a second line may mark the next best level.
    /// ReloadData starts the calculation, TickAsync picks up its results; the POC is the one of a
    /// week POC item over Range.
    /// </summary>
    public class POCLineDataCacheTool : HorizontalLineDataCacheTool
    {
        private const string p_field = "POCField";
        private const string p_range = "POCRange";
        private const string p_showPOC2 = "ShowPOC2";
        private const string p_poc2LineOptions = "POC2LineOptions";
        private const string p_maxDeviation = "MaximumAllowedDeviationFromPOCPercent";
        private const string p_minDeviationTicks = "MinimumDeviationPOCTicks";

        private static Dictionary<string, DateTimeRange> ranges;

        /// <summary>
        /// The fields a POC can be taken from, in the order of the field menu.
        /// </summary>
        public static readonly VolumeAnalysisField[] PriceFields =
        {
            VolumeAnalysisField.Volume,
            VolumeAnalysisField.BuyVolume,
            VolumeAnalysisField.SellVolume,
            VolumeAnalysisField.Trades,
            VolumeAnalysisField.Delta
        };

        private readonly WeekPOCLineDataCacheToolItem poc = new WeekPOCLineDataCacheToolItem(p_field, null, null) { Field = VolumeAnalysisField.Volume };
        private Color poc2Color;
        private LineStyle poc2Style = LineStyle.Dash;
        private int poc2Width = 1;

        /// <summary>
        /// The pen of the second line.
        /// </summary>
        public Pen poc2Pen = new Pen(Color.Orange);

        /// <summary>
        /// The y of the line while the user moves it; the price stays the POC.
        /// </summary>
        public int screenY;

        public override DrawingType Type => DrawingType.POCLine;

        public POCLineDataCacheTool()
        {
            this.Range = new DateTimeRange(Period.DAY1, DateTimeRangeType.Current);
            this.AbortTask();
            this.ApplyPoc2Style();
        }

        public event Action DisplayedParametersChanged;

        /// <summary>
        /// The time range the POC is computed over.
        /// </summary>
        public DateTimeRange Range { get; set; }

        public virtual VolumeAnalysisField Field
        {
            get => this.poc.Field;
            set => this.poc.Field = value;
        }

        public double POCPrice => this.poc.POCPrice;

        /// <summary>
        /// Value of Field at the POC; double.MinValue when the range holds no levels.
        /// </summary>
        public double POCValue => this.poc.POCValue;

        public double POC2Price { get; private set; }

        public double POC2Value { get; private set; }

        public bool ShowPOC2 { get; set; }

        /// <summary>
        /// The second line is hidden when its value is more than this many percent below the
        /// POC's; 0 turns the check off.
        /// </summary>
        public double MaximumAllowedDeviationFromPOCPercent { get; set; }

        /// <summary>
        /// The second line is hidden when it lies fewer ticks than this from the POC; 0 or 1 turns
        /// the check off.
        /// </summary>
        public int MinimumDeviationPOCTicks { get; set; }

        /// <summary>
        /// Whether the settings offer the second line; tools that show their own levels turn it off.
        /// </summary>
        public bool AllowSecondaryPOCConfiguration { get; set; } = true;

        public virtual bool LoadingTaskWasInitiazed => this.poc.LoadingTaskWasInitiazed;

        public virtual bool LoadingTaskInProcess => this.poc.LoadingTaskInProcess;

        public Color POC2Color
        {
            get => this.poc2Color;
            set
            {
                this.poc2Color = value;
                this.ApplyPoc2Style();
            }
        }

        /// <summary>
        /// The preset ranges of the range menu by name. The same instances are returned each time,
        /// so a tool's Range set from a preset compares equal to it.
        /// </summary>
        public static Dictionary<string, DateTimeRange> GetRanges()
        {
            return ranges ??= new Dictionary<string, DateTimeRange>
            {
                ["Current day"] = new DateTimeRange(Period.DAY1, DateTimeRangeType.Current),
                ["Previous day"] = new DateTimeRange(Period.DAY1, DateTimeRangeType.Previous),
                ["Current week"] = new DateTimeRange(Period.WEEK1, DateTimeRangeType.Current),
                ["Previous week"] = new DateTimeRange(Period.WEEK1, DateTimeRangeType.Previous),
                ["Current month"] = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Current),
                ["Previous month"] = new DateTimeRange(Period.MONTH1, DateTimeRangeType.Previous)
            };
        }

        public static bool IsFutureSymbol(Symbol symbol)
        {
            return symbol != null && symbol.SymbolType == SymbolType.Futures;
        }

        /// <summary>
        /// A future of one contract, that is with its own expiration (not a continuous series).
        /// </summary>
        public static bool IsSymbolContract(Symbol symbol)
        {
            return IsFutureSymbol(symbol) && symbol.ExpirationDate != default && symbol.FutureContractType != FutureContractType.Fake;
        }

        /// <summary>
        /// The start of the day of the time, keeping its kind.
        /// </summary>
        public static DateTime Truncate(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
        }

        /// <summary>
        /// The start of the third Friday of the time's month, the usual quarterly expiry day:
        /// any day of March 2024 gives 15 March 2024.
        /// </summary>
        public static DateTime GetFridayStartOfTheDay(DateTime time)
        {
            var first = new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind);
            int toFriday = ((int)DayOfWeek.Friday - (int)first.DayOfWeek + 7) % 7;
            return first.AddDays(toFriday + 14);
        }

        public void CallDisplayedParametersChanged()
        {
            this.DisplayedParametersChanged?.Invoke();
        }

        /// <summary>
        /// Starts the calculation over Range in the chart's sessions; an earlier one is dropped.
        /// </summary>
        public virtual void ReloadData(ISessionsContainer sessionsContainer, bool reload, bool forceReload, TimeZone timeZone)
        {
            this.AbortTask();
            if (this.Symbol != null && this.Range != null)
                this.poc.ReloadData(this.Symbol, this.Range.From, this.Range.To, this.Field, sessionsContainer, forceReload);
        }

        /// <summary>
        /// Takes the POC again from the loaded levels, after Field changed.
        /// </summary>
        public void RecacheValues() => this.TickAsync();

        /// <summary>
        /// Called by the view on the chart's timer; when the item took the POC again (the data or
        /// the field changed), the second line is taken as the best of the other levels.
        /// </summary>
        public virtual void TickAsync()
        {
            if (!this.poc.TickAsync() || this.poc.PriceLevels == null)
                return;
            double second = double.MinValue, secondPrice = double.NaN;
            foreach (var level in this.poc.PriceLevels)
            {
                double value = level.Value.GetValue(this.Field);
                if (level.Key != this.POCPrice && value > second)
                {
                    second = value;
                    secondPrice = level.Key;
                }
            }
            this.POC2Value = second;
            this.POC2Price = secondPrice;
            // The line stands at the POC.
            if (!double.IsNaN(this.POCPrice) && this.Points.Length > 0)
                this.Points[0][1] = this.POCPrice;
            this.CallDisplayedParametersChanged();
        }

        private void AbortTask()
        {
            this.poc.AbortTask();
            this.POC2Price = double.NaN;
            this.POC2Value = double.NaN;
        }

        private void ApplyPoc2Style()
        {
            if (this.poc2Pen == null)
                return;
            this.poc2Pen.Color = this.poc2Color;
            this.poc2Pen.Width = this.poc2Width;
            Utils.ProcessPen(this.poc2Pen, this.poc2Style);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            this.POC2Color = ThemeManager.Instance.CurrentTheme.WarningColor;
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var fields = PriceFields.Select(f => new SelectItem(f.LocalizedName(), (int)f)).ToList();
                list.Add(new SettingItemSelectorLocalized(p_field, fields.GetItemByValue((int)this.Field), fields, 40) { Text = loc._("Data type") });
                if (this.Range != null)
                    list.Add(new SettingItemRangeSelector(p_range, new DateTimeRange(this.Range), 41) { Text = loc._("Range") });
                if (this.AllowSecondaryPOCConfiguration)
                {
                    var poc2Visible = new SettingItemRelationVisibility(p_showPOC2, true);
                    list.Add(new SettingItemBoolean(p_showPOC2, this.ShowPOC2, 42) { Text = loc._("Show second POC") });
                    list.Add(new SettingItemLineOptions(p_poc2LineOptions, new LineOptions
                    {
                        Color = this.poc2Color,
                        LineStyle = this.poc2Style,
                        Width = this.poc2Width,
                        WithCheckBox = false
                    }, 43) { Text = loc._("Second POC line"), Relation = poc2Visible });
                    list.Add(new SettingItemDouble(p_maxDeviation, this.MaximumAllowedDeviationFromPOCPercent, 44)
                    {
                        Text = loc._("Maximum deviation from POC, %"),
                        Minimum = 0,
                        Maximum = 100,
                        Relation = poc2Visible
                    });
                    list.Add(new SettingItemInteger(p_minDeviationTicks, this.MinimumDeviationPOCTicks, 45)
                    {
                        Text = loc._("Minimum distance from POC, ticks"),
                        Minimum = 0,
                        Maximum = 100000,
                        Relation = poc2Visible
                    });
                }
                return list;
            }
            set
            {
                base.Settings = value;
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue(p_field, out SettingItem fieldItem) && fieldItem.Value is SelectItem selected)
                    this.Field = (VolumeAnalysisField)(int)selected.Value;
                if (settings.TryGetValue(p_range, out SettingItem rangeItem) && rangeItem.Value is DateTimeRange range)
                    this.Range = GetRanges().Values.FirstOrDefault(r => r.Equals(range)) ?? range;
                if (settings.TryGetValue(p_showPOC2, out SettingItem showPoc2))
                    this.ShowPOC2 = (bool)showPoc2.Value;
                if (settings.TryGetValue(p_poc2LineOptions, out SettingItem lineOptions) && lineOptions.Value is LineOptions options)
                {
                    this.poc2Style = options.LineStyle;
                    this.poc2Width = options.Width;
                    this.POC2Color = options.Color;
                }
                if (settings.TryGetValue(p_maxDeviation, out SettingItem maxDeviation))
                    this.MaximumAllowedDeviationFromPOCPercent = Convert.ToDouble(maxDeviation.Value);
                if (settings.TryGetValue(p_minDeviationTicks, out SettingItem minTicks))
                    this.MinimumDeviationPOCTicks = Convert.ToInt32(minTicks.Value);
            }
        }

        public override void Dispose()
        {
            this.AbortTask();
            this.poc2Pen?.Dispose();
            base.Dispose();
        }
    }
}
