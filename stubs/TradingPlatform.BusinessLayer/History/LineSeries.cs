// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// One line of an indicator: a value per bar of its history (NaN where none was set), its look and
    /// the markers set on its points.
    /// </summary>
    public class LineSeries
    {
        private readonly List<double> values = new List<double>();
        private readonly Dictionary<int, IndicatorLineMarker> markers = new Dictionary<int, IndicatorLineMarker>();
        private readonly Indicator owner;

        internal LineSeries(Indicator owner, string name, Color color, int width, LineStyle style)
        {
            this.owner = owner;
            this.Name = name;
            this.Color = color;
            this.Width = width;
            this.Style = style;
        }

        internal string Name { get; }

        public Color Color { get; set; }

        public int Width { get; set; }

        public LineStyle Style { get; set; }

        public bool Visible { get; set; } = true;

        /// <summary>Bars the line is drawn shifted to the right by.</summary>
        public int TimeShift { get; set; }

        /// <summary>The first bar (from the beginning) the line is drawn from.</summary>
        public int DrawBegin { get; set; }

        public bool ShowLineMarker { get; set; } = true;

        /// <summary>The value at an offset from the newest bar (End) or from the oldest (Begin); NaN where none was set.</summary>
        public double GetValue(int offset, SeekOriginHistory origin = SeekOriginHistory.End) =>
            this[origin == SeekOriginHistory.Begin ? offset : this.owner.Count - 1 - offset];

        /// <summary>Sets a marker on the point at an offset from the indicator's current bar.</summary>
        public void SetMarker(int offset, IndicatorLineMarker marker)
        {
            lock (this.values)
                this.markers[this.owner.Count - 1 - offset] = marker;
        }

        /// <summary>The marker on the point at an offset from the newest bar; null if none.</summary>
        public IndicatorLineMarker GetMarker(int offset)
        {
            lock (this.values)
                return this.markers.TryGetValue(this.owner.Count - 1 - offset, out var marker) ? marker : null;
        }

        /// <summary>Whether the line breaks at the point at an offset from the newest bar: it holds no value there.</summary>
        public bool GetLineBreak(int offset) => double.IsNaN(this[this.owner.Count - 1 - offset]);

        internal double this[int index]
        {
            get
            {
                lock (this.values)
                    return index >= 0 && index < this.values.Count ? this.values[index] : double.NaN;
            }
            set
            {
                lock (this.values)
                {
                    if (index < 0)
                        return;
                    while (this.values.Count <= index)
                        this.values.Add(double.NaN);
                    this.values[index] = value;
                }
            }
        }

        internal void Clear()
        {
            lock (this.values)
            {
                this.values.Clear();
                this.markers.Clear();
            }
        }
    }
}
