// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// An indicator added to a history runs OnInit once, then OnUpdate for each bar of the history (oldest
// first) and, as the history grows, for each new bar and each new trade in the newest bar. Its lines
// hold a value per bar; SetValue and GetValue address them by line and by offset from the bar being
// computed. Its settings are its [InputParameter] fields and properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TradingPlatform.BusinessLayer
{
    public abstract class Indicator : IDisposable
    {
        private readonly List<LineSeries> lines = new List<LineSeries>();
        private readonly List<Indicator> children = new List<Indicator>();
        private readonly UpdateArgs updateArgs = new UpdateArgs();
        private bool initialized;

        protected Indicator()
        {
            this.Name = this.GetType().Name;
        }

        public string Name { get; set; }

        public virtual string ShortName => this.Name;

        /// <summary>Identifies the indicator's kind: Core.Instance.Indicators.CreateIndicator(Key) makes another.</summary>
        public string Key => this.GetType().FullName;

        public string HelpLink { get; protected set; }

        public string SourceCodeLink { get; protected set; }

        /// <summary>Decimals of the indicator's values; -1 takes the symbol's.</summary>
        public int Digits { get; protected set; } = -1;

        public bool SeparateWindow { get; set; }

        public bool OnBackGround { get; set; }

        public bool AllowFitAuto { get; set; } = true;

        public IndicatorUpdateType UpdateType => IndicatorUpdateType.OnEachTick;

        /// <summary>The aggregations the indicator is shown on; an empty list for all.</summary>
        public TimeFrameConfig TFConfig { get; set; } = new TimeFrameConfig();

        public LineSeries[] LinesSeries => this.lines.ToArray();

        public IList<LineLevel> LinesLevels { get; } = new List<LineLevel>();

        /// <summary>Bars computed so far: the bar being computed is Count - 1.</summary>
        public int Count { get; private set; }

        public HistoricalData HistoricalData { get; private set; }

        public Symbol Symbol => this.HistoricalData?.Symbol;

        /// <summary>The platform's core (so that Core.Indicators.BuiltIn reads as in the host).</summary>
        protected Core Core => Core.Instance;

        public Chart.IChart CurrentChart { get; set; }

        /// <summary>The [InputParameter] fields and properties as setting items; setting them recomputes the indicator.</summary>
        public IList<SettingItem> Settings
        {
            get
            {
                var list = new List<SettingItem>();
                foreach (var (member, attribute) in this.InputParameters())
                {
                    object value = member is FieldInfo fi ? fi.GetValue(this) : ((PropertyInfo)member).GetValue(this);
                    SettingItem item;
                    switch (value)
                    {
                        case int i: item = new SettingItemInteger(member.Name, i) { Minimum = (int)Math.Max(int.MinValue, attribute.Minimum), Maximum = (int)Math.Min(int.MaxValue, attribute.Maximum) }; break;
                        case double d: item = new SettingItemDouble(member.Name, d) { Minimum = attribute.Minimum, Maximum = attribute.Maximum, Increment = attribute.Increment, DecimalPlaces = attribute.DecimalPlaces }; break;
                        case bool b: item = new SettingItemBoolean(member.Name, b); break;
                        default: item = new SettingItemString(member.Name, value?.ToString()); break;
                    }
                    item.Text = attribute.Name;
                    item.SortIndex = attribute.SortIndex;
                    list.Add(item);
                }
                return list;
            }
            set
            {
                if (value == null)
                    return;
                foreach (var (member, _) in this.InputParameters())
                {
                    var item = value.FirstOrDefault(s => s.Name == member.Name);
                    if (item == null)
                        continue;
                    Type type = member is FieldInfo fi ? fi.FieldType : ((PropertyInfo)member).PropertyType;
                    object converted = Convert.ChangeType(item.Value, type, System.Globalization.CultureInfo.InvariantCulture);
                    if (member is FieldInfo fieldInfo)
                        fieldInfo.SetValue(this, converted);
                    else
                        ((PropertyInfo)member).SetValue(this, converted);
                }
                if (this.HistoricalData != null)
                    this.Attach(this.HistoricalData);
            }
        }

        protected void AddLineSeries(string lineName, System.Drawing.Color lineColor, int lineWidth, LineStyle lineStyle) =>
            this.lines.Add(new LineSeries(this, lineName, lineColor, lineWidth, lineStyle));

        /// <summary>Adds an indicator computed on the same history, bar by bar just before this one.</summary>
        protected void AddIndicator(Indicator indicator)
        {
            this.children.Add(indicator);
            indicator.Init(this.HistoricalData);
            for (int i = 0; i < this.Count; i++)
                indicator.Update(i);
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnUpdate(UpdateArgs args)
        {
        }

        public virtual void OnPaintChart(PaintChartEventArgs args)
        {
        }

        public void PaintChart(PaintChartEventArgs args) => this.OnPaintChart(args);

        /// <summary>A line's value at an offset from the bar being computed (End) or from the oldest bar (Begin).</summary>
        public double GetValue(int offset = 0, int lineIndex = 0, SeekOriginHistory origin = SeekOriginHistory.End)
        {
            if (lineIndex < 0 || lineIndex >= this.lines.Count)
                return double.NaN;
            return this.lines[lineIndex][origin == SeekOriginHistory.Begin ? offset : this.Count - 1 - offset];
        }

        protected void SetValue(double value, int lineIndex = 0, int offset = 0)
        {
            if (lineIndex >= 0 && lineIndex < this.lines.Count)
                this.lines[lineIndex][this.Count - 1 - offset] = value;
        }

        /// <summary>A value of the bar at an offset from the bar being computed; NaN before the first bar.</summary>
        protected double GetPrice(PriceType priceType, int offset = 0)
        {
            var item = this.HistoricalData?[this.Count - 1 - offset, SeekOriginHistory.Begin];
            return item == null ? double.NaN : item[priceType];
        }

        protected double Open(int offset = 0) => this.GetPrice(PriceType.Open, offset);

        protected double High(int offset = 0) => this.GetPrice(PriceType.High, offset);

        protected double Low(int offset = 0) => this.GetPrice(PriceType.Low, offset);

        protected double Close(int offset = 0) => this.GetPrice(PriceType.Close, offset);

        protected double Volume(int offset = 0) => this.GetPrice(PriceType.Volume, offset);

        protected double Ticks(int offset = 0) => this.GetPrice(PriceType.Ticks, offset);

        protected double Bid(int offset = 0) => this.GetPrice(PriceType.Bid, offset);

        protected double Ask(int offset = 0) => this.GetPrice(PriceType.Ask, offset);

        public string FormatPrice(double price) => this.Symbol != null ? this.Symbol.FormatPrice(price) : price.ToString();

        /// <summary>An indicator may give its own range for the bars between two offsets; the base leaves it to the lines.</summary>
        public virtual bool TryGetMinMax(int fromOffset, int toOffset, ref double min, ref double max) => false;

        /// <summary>The filled areas between pairs of lines, by pair.</summary>
        public IDictionary<IndicatorCloudKey, IndicatorCloud[]> AnalyzeClouds() => new Dictionary<IndicatorCloudKey, IndicatorCloud[]>();

        /// <summary>How the indicator colours the bar at an offset from the newest; null where it leaves it alone.</summary>
        public IndicatorBarAppearance GetBarAppearance(int offset) => null;

        public void Dispose() => this.HistoricalData?.RemoveIndicator(this);

        /// <summary>Starts over on a history: OnInit, then every bar it holds.</summary>
        internal void Attach(HistoricalData data)
        {
            this.Init(data);
            for (int i = 0; i < data.BaseCount; i++)
                this.Update(i);
        }

        internal void Detach()
        {
            this.initialized = false;
            this.HistoricalData = null;
        }

        private void Init(HistoricalData data)
        {
            this.HistoricalData = data;
            this.Count = 0;
            this.children.Clear();
            foreach (var line in this.lines)
                line.Clear();
            this.initialized = false;
            this.OnInit();
            this.initialized = true;
        }

        /// <summary>Computes the bar at an index from the oldest (again, when a trade changed it).</summary>
        internal void Update(int index)
        {
            if (!this.initialized)
                return;
            foreach (var child in this.children)
                child.Update(index);
            this.Count = index + 1;
            // A failing indicator is logged, as the platform does, so that the history and the
            // other indicators go on.
            try
            {
                this.OnUpdate(this.updateArgs);
            }
            catch (Exception exception)
            {
                Core.Instance.Loggers.Log(exception, this.Name);
            }
        }

        private IEnumerable<(MemberInfo, InputParameterAttribute)> InputParameters() =>
            this.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m is FieldInfo || m is PropertyInfo)
                .Select(m => (m, m.GetCustomAttribute<InputParameterAttribute>()))
                .Where(p => p.Item2 != null)
                .OrderBy(p => p.Item2.SortIndex);
    }
}
