// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A brush of one colour in two modes: as it is, and dimmed (its alpha divided by the
    /// dimming factor).
    /// </summary>
    public class MultiModeBrush
    {
        private readonly double dimming;
        private Color color;
        private SolidBrush brush;
        private SolidBrush dimmedBrush;

        public MultiModeBrush(Color color, double dimming = 1)
        {
            this.dimming = dimming <= 0 ? 1 : dimming;
            this.Color = color;
        }

        public Color Color
        {
            get => this.color;
            set
            {
                if (this.brush != null && this.color == value)
                    return;
                this.color = value;
                this.brush?.Dispose();
                this.dimmedBrush?.Dispose();
                this.brush = new SolidBrush(value);
                this.dimmedBrush = new SolidBrush(Color.FromArgb((int)(value.A / this.dimming), value));
            }
        }

        public Brush Get(bool dimmed) => dimmed ? this.dimmedBrush : this.brush;

        /// <summary>
        /// The brush as it is (not dimmed).
        /// </summary>
        public static explicit operator Brush(MultiModeBrush brush) => brush?.Get(false);
    }
}
