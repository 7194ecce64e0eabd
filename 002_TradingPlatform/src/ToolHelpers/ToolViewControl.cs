namespace ToolHelpers
{
    using System;
    using System.Drawing;

    internal class TargetArea
    {
        private Rectangle targetRectangle;
        private Rectangle crossRectangle;
        private AreaArrow arrow;

        internal Rectangle TargetRectangle
        {
            get
            {
                return this.targetRectangle;
            }

            private set
            {
                this.targetRectangle = value;
            }
        }

        internal Rectangle CrossRectangle
        {
            get
            {
                return this.crossRectangle;
            }

            private set
            {
                this.crossRectangle = value;
            }
        }

        internal AreaArrow Arrow
        {
            get
            {
                return this.arrow;
            }

            private set
            {
                this.arrow = value;
            }
        }

        public bool HasCross()
        {
            // No cross means the rectangle equals the default value. SetTarget resets it.
            return this.CrossRectangle != default;
        }

        internal void SetTarget(PointF toolPoint1, PointF toolPoint2)
        {
            // The rectangle is anchored at toolPoint1. Width and height are absolute, so
            // toolPoint1 must be the top-left for the rectangle to cover both points.
            float width = Math.Abs(toolPoint1.X - toolPoint2.X);
            float height = Math.Abs(toolPoint1.Y - toolPoint2.Y);

            // The cross and arrow are cleared on every new target, so a stale cross is not drawn.
            this.TargetRectangle = new Rectangle((int)toolPoint1.X, (int)toolPoint1.Y, (int)width, (int)height);

            this.CrossRectangle = default;
            this.Arrow = default;
        }

        internal void SetCross(int fitpoint1, int butPoint)
        {
            int lnth = Math.Abs(butPoint - fitpoint1);

            // The cross rectangle takes the target's vertical extent and starts at fitpoint1. Its
            // width is the distance to butPoint, so fitpoint1 is expected to be the left value.
            this.CrossRectangle = new Rectangle(fitpoint1, this.TargetRectangle.Y, lnth, this.TargetRectangle.Height);
        }

        internal void SetArrow(PointF point1, PointF point2)
        {
            this.Arrow = new AreaArrow(point1, point2);
        }
    }

    internal struct AreaArrow
    {
        private PointF start;
        private PointF end;

        public AreaArrow(PointF start, PointF end)
        {
            this.start = default;
            this.end = default;
            this.Start = start;
            this.End = end;
        }

        public PointF Start
        {
            readonly get
            {
                return this.start;
            }

            private set
            {
                this.start = value;
            }
        }

        public PointF End
        {
            readonly get
            {
                return this.end;
            }

            private set
            {
                this.end = value;
            }
        }
    }
}

namespace ToolHelpers
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.Chart;

    /// <summary>
    /// Layout of the price targets tool: the target areas above and below the entry line, where
    /// the price first reached one of them after the entry (the cross and its arrow), and the
    /// texts of the three labels.
    /// </summary>
    internal class ToolViewControl
    {
        private readonly PriceTargetsDataCacheTool tool;
        private ChartWindow window;
        private ChartRendererDrawingAdvancedParams parameters;

        public ToolViewControl(PriceTargetsDataCacheTool tool)
        {
            this.tool = tool;
        }

        internal TargetArea UpArea { get; } = new TargetArea();

        internal TargetArea DownArea { get; } = new TargetArea();

        internal string TopBillet { get; private set; } = string.Empty;

        internal string MiddleBillet { get; private set; } = string.Empty;

        internal string LowerBillet { get; private set; } = string.Empty;

        public bool IsInitialized() => this.window != null;

        /// <summary>
        /// Keeps the window and the chart's paint parameters, whose series and symbol the layout
        /// reads.
        /// </summary>
        public void Initialize(ChartWindow window, ChartRendererDrawingAdvancedParams parameters)
        {
            this.window = window;
            this.parameters = parameters;
        }

        internal void Update(걼.PriceTargetLines lines)
        {
            float left = lines.MiddleLineStart.X;
            float right = lines.MiddleLineEnd.X;
            this.UpArea.SetTarget(new PointF(left, lines.UpperLineStart.Y), new PointF(right, lines.MiddleLineStart.Y));
            this.DownArea.SetTarget(new PointF(left, lines.MiddleLineStart.Y), new PointF(right, lines.LowerLineStart.Y));
            this.FindCross(lines);
            this.UpdateBillets();
        }

        /// <summary>
        /// Walks the bars from the entry to the tool's right end; the first bar whose high reaches
        /// the upper target or whose low reaches the lower one marks that area from the entry to
        /// the bar, with an arrow from the entry to the reached level.
        /// </summary>
        private void FindCross(걼.PriceTargetLines lines)
        {
            var series = this.parameters?.MainPriceRenderer?.Series as ChartCashItemSeries;
            if (series == null || this.window == null || this.tool.Points.Length < 4)
                return;
            double entry = this.tool.Points[0][1];
            double top = this.tool.Points[3][1];
            double bottom = this.tool.Points[2][1];
            long from = (long)Math.Min(this.tool.Points[0][0], this.tool.Points[1][0]);
            long to = (long)Math.Max(this.tool.Points[0][0], this.tool.Points[1][0]);
            int first = (int)Math.Ceiling(series.FindIntervalExactly(from));
            int last = (int)Math.Floor(series.FindIntervalExactly(to));
            if (first < 0)
                first = 0;
            for (int i = first; i <= last && i < series.Count; i++)
            {
                if (series.GetIndex(i, ChartCashItemSeriesGetIndexType.Exactly) < 0)
                    continue;
                double high = series.GetValue(i, (int)PriceType.High);
                double low = series.GetValue(i, (int)PriceType.Low);
                bool upHit = top > entry && high >= top;
                bool downHit = bottom < entry && low <= bottom;
                if (!upHit && !downHit)
                    continue;
                int x = (int)this.window.PointsConverter.GetScreenX(i);
                int start = (int)lines.MiddleLineStart.X;
                var area = upHit ? this.UpArea : this.DownArea;
                area.SetCross(Math.Min(start, x), Math.Max(start, x));
                area.SetArrow(lines.MiddleLineStart, new PointF(x, upHit ? lines.UpperLineStart.Y : lines.LowerLineStart.Y));
                return;
            }
        }

        private void UpdateBillets()
        {
            if (this.tool.Points.Length < 4 || this.tool.Billets == PriceTargetsDataCacheTool.BilletView.Off)
            {
                this.TopBillet = this.MiddleBillet = this.LowerBillet = string.Empty;
                return;
            }
            double entry = this.tool.Points[0][1];
            double top = this.tool.Points[3][1];
            double bottom = this.tool.Points[2][1];
            bool isLong = this.tool.SelectedMode == PriceTargetsDataCacheTool.PriceTargetsMode.Long;
            string topTitle = loc._(isLong ? "Take profit" : "Stop loss");
            string bottomTitle = loc._(isLong ? "Stop loss" : "Take profit");
            this.MiddleBillet = this.tool.Billets == PriceTargetsDataCacheTool.BilletView.Complicated
                ? loc._("Entry") + ": " + this.FormatPrice(entry)
                : this.FormatPrice(entry);
            this.TopBillet = this.FormatTarget(topTitle, entry, top);
            this.LowerBillet = this.FormatTarget(bottomTitle, entry, bottom);
        }

        /// <summary>
        /// A target in the tool's label units (percent, price or ticks from the entry); the
        /// complicated view adds the title and the target's price.
        /// </summary>
        private string FormatTarget(string title, double entry, double price)
        {
            string value;
            switch (this.tool.LabelView)
            {
                case PriceTargetsDataCacheTool.LabelViewType.Price:
                    value = this.FormatPrice(price);
                    break;
                case PriceTargetsDataCacheTool.LabelViewType.Ticks:
                    double tickSize = this.Symbol?.TickSize ?? 0;
                    value = tickSize > 0
                        ? Math.Round((price - entry) / tickSize).ToString("+0;-0;0", CultureInfo.InvariantCulture) + " " + loc._("ticks")
                        : (price - entry).ToString("+0.########;-0.########;0", CultureInfo.InvariantCulture);
                    break;
                default:
                    value = entry == 0 ? string.Empty : ((price - entry) / entry * 100).ToString("+0.00;-0.00;0.00", CultureInfo.InvariantCulture) + "%";
                    break;
            }
            if (this.tool.Billets != PriceTargetsDataCacheTool.BilletView.Complicated)
                return value;
            string priceText = this.tool.LabelView == PriceTargetsDataCacheTool.LabelViewType.Price ? string.Empty : " (" + this.FormatPrice(price) + ")";
            return title + ": " + value + priceText;
        }

        private Symbol Symbol => this.parameters?.Symbol ?? this.tool.Symbol;

        private string FormatPrice(double price) => this.Symbol?.FormatPrice(price) ?? price.ToString(CultureInfo.InvariantCulture);
    }
}
