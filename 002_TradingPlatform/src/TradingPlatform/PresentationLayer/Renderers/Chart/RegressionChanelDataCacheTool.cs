/*
 * Keeps a regression channel's anchors, price type, band deviations and band colours, together
 * with the pens and brushes built from them. Each colour setter disposes and clears its pen and
 * brush. The next read of UpLinePen, UpBrush or their down counterparts rebuilds them from the
 * current colour, Width and dash style, which lets the settings setter refresh them by reassigning
 * the colours.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Linear regression channel between two anchors. The view fits the line over the bars of the
    /// range (coef) whenever needRecalculate is set; the bands lie at Sigma times UpperDeviation
    /// and LowerDeviation from the centre line, so the lower deviation is negative.
    /// </summary>
    public class RegressionChanelDataCacheTool : DataCacheTool
    {
        /// <summary>
        /// These keys are also the texts passed to loc._, so the getter and the setter must both
        /// use the same constants.
        /// </summary>
        private const string p_priceType = "Price type";
        private const string p_upperDeviation = "Upper deviation";
        private const string p_lowerDeviation = "Lower deviation";
        private const string p_upColor = "Upper channel color";
        private const string p_downColor = "Lower channel color";

        /// <summary>
        /// The fit of the last recalculation; null until one succeeds.
        /// </summary>
        public LinearRegressionCoefficients coef;

        /// <summary>
        /// Set when the anchors or the settings change, so the next Draw refits the line.
        /// </summary>
        public bool needRecalculate = true;

        /// <summary>
        /// The colour fields back the setters; the pens and brushes are null until first read, and
        /// again after each colour change.
        /// </summary>
        private Color upColor;
        private Color downColor;
        private Pen upLinePen;
        private Pen downLinePen;
        private SolidBrush upBrush;
        private SolidBrush downBrush;

        public override DrawingType Type => DrawingType.RegressionChanel;

        public RegressionChanelDataCacheTool()
        {
            InitPoints(2);
        }

        /// <summary>
        /// At least two points are required; MaxPointsCount is not overridden here.
        /// </summary>
        public override int MinPointsCount => 2;

        public PriceType PriceType { get; set; } = PriceType.Close;

        /// <summary>
        /// With the defaults of 2 and -2, the bands lie Sigma times 2 above and below the centre
        /// line. The settings accept -100 to 100 in steps of 0.1.
        /// </summary>
        public double UpperDeviation { get; set; } = 2;

        public double LowerDeviation { get; set; } = -2;

        public Color UpColor
        {
            get => this.upColor;
            set
            {
                this.upColor = value;
                this.upLinePen?.Dispose();
                this.upLinePen = null;
                this.upBrush?.Dispose();
                this.upBrush = null;
            }
        }

        public Color DownColor
        {
            get => this.downColor;
            set
            {
                this.downColor = value;
                this.downLinePen?.Dispose();
                this.downLinePen = null;
                this.downBrush?.Dispose();
                this.downBrush = null;
            }
        }

        /// <summary>
        /// Built on first read from UpColor, the drawing's Width and its pen's dash style, then
        /// reused until UpColor is set again.
        /// </summary>
        public Pen UpLinePen => this.upLinePen ??= new Pen(this.UpColor, this.Width) { DashStyle = this.Pen.DashStyle };

        public Pen DownLinePen => this.downLinePen ??= new Pen(this.DownColor, this.Width) { DashStyle = this.Pen.DashStyle };

        /// <summary>
        /// The bands are filled with their line colour made transparent.
        /// </summary>
        public Brush UpBrush => this.upBrush ??= new SolidBrush(Color.FromArgb(ColorAlpha, this.UpColor));

        /// <summary>
        /// As with UpBrush, the alpha comes from ColorAlpha, and the brush lasts until DownColor is
        /// set again.
        /// </summary>
        public Brush DownBrush => this.downBrush ??= new SolidBrush(Color.FromArgb(ColorAlpha, this.DownColor));

        protected override void InitBlock()
        {
            // base.InitBlock runs first; the colours then go through their setters, so green and
            // red become the defaults and any earlier pens or brushes are dropped.
            base.InitBlock();
            this.UpColor = Color.Green;
            this.DownColor = Color.Red;
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var list = base.Settings;
                var priceTypes = new List<SelectItem>
                {
                    new SelectItem(loc._("Open"), (int)PriceType.Open),
                    new SelectItem(loc._("High"), (int)PriceType.High),
                    new SelectItem(loc._("Low"), (int)PriceType.Low),
                    new SelectItem(loc._("Close"), (int)PriceType.Close)
                };
                // Only Open, High, Low and Close are offered; the int stored in each item is cast
                // back to PriceType in the setter.
                list.Add(new SettingItemSelectorLocalized(p_priceType, priceTypes.GetItemByValue((int)this.PriceType), priceTypes, 30) { Text = loc._(p_priceType) });
                list.Add(new SettingItemDouble(p_upperDeviation, this.UpperDeviation, 31) { Text = loc._(p_upperDeviation), Minimum = -100, Maximum = 100, Increment = 0.1, DecimalPlaces = 1 });
                list.Add(new SettingItemDouble(p_lowerDeviation, this.LowerDeviation, 32) { Text = loc._(p_lowerDeviation), Minimum = -100, Maximum = 100, Increment = 0.1, DecimalPlaces = 1 });
                list.Add(new SettingItemColor(p_upColor, this.UpColor, 33) { Text = loc._(p_upColor) });
                list.Add(new SettingItemColor(p_downColor, this.DownColor, 34) { Text = loc._(p_downColor) });
                return list;
            }
            set
            {
                base.Settings = value;
                var settings = new SettingsHolder(value);
                if (settings.TryGetValue(p_priceType, out SettingItem priceType) && priceType.Value is SelectItem selected)
                    this.PriceType = (PriceType)(int)selected.Value;
                if (settings.TryGetValue(p_upperDeviation, out SettingItem upper))
                    this.UpperDeviation = (double)upper.Value;
                // Deviations are cast directly from the item value, while colours are taken only
                // when the value is a Color; an absent key leaves its value unchanged.
                if (settings.TryGetValue(p_lowerDeviation, out SettingItem lower))
                    this.LowerDeviation = (double)lower.Value;
                if (settings.TryGetValue(p_upColor, out SettingItem up) && up.Value is Color upColor)
                    this.UpColor = upColor;
                if (settings.TryGetValue(p_downColor, out SettingItem down) && down.Value is Color downColor)
                    this.DownColor = downColor;
                // Line width or style may have changed with the base settings.
                this.UpColor = this.UpColor;
                this.DownColor = this.DownColor;
                // A new price type changes the values the line is fitted to, so the stored coef is
                // marked stale.
                this.needRecalculate = true;
            }
        }

        public override void Dispose()
        {
            // Releases the four cached pens and brushes before the base cleanup; any that was
            // never read is null and is skipped.
            this.upLinePen?.Dispose();
            this.downLinePen?.Dispose();
            this.upBrush?.Dispose();
            this.downBrush?.Dispose();
            base.Dispose();
        }
    }
}
