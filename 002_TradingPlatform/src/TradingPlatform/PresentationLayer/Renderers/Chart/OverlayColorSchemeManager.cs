namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Hands each new overlay its colours from a fixed palette, so overlays on one chart can be
    /// told apart from each other and from the chart's own bars.
    /// </summary>
    public static class OverlayColorSchemeManager
    {
        /// <summary>
        /// Line colours of the palette, in the order they are handed out; rising bars take the
        /// line colour, falling bars a darker shade of it and high-low pens a lighter one.
        /// </summary>
        private static readonly Color[] LineColors =
        {
            Color.FromArgb(255, 152, 0),
            Color.FromArgb(3, 169, 244),
            Color.FromArgb(156, 39, 176),
            Color.FromArgb(205, 220, 57),
            Color.FromArgb(233, 30, 99),
            Color.FromArgb(0, 150, 136),
            Color.FromArgb(121, 85, 72),
            Color.FromArgb(96, 125, 139),
        };

        /// <summary>
        /// The first palette scheme no overlay of the chart uses yet; when all are taken, the
        /// palette starts again by the number of overlays.
        /// </summary>
        public static OverlayColorScheme GetColorScheme(Chart chart)
        {
            var overlays = chart?.Overlays;
            int count = overlays?.Count ?? 0;

            int index = count % LineColors.Length;
            if (overlays != null)
            {
                for (int i = 0; i < LineColors.Length; i++)
                {
                    var color = LineColors[i];
                    if (!overlays.Any(o => o?.ColorScheme != null && o.ColorScheme.LineColor.ToArgb() == color.ToArgb()))
                    {
                        index = i;
                        break;
                    }
                }
            }

            return Create(LineColors[index]);
        }

        private static OverlayColorScheme Create(Color line)
        {
            return new OverlayColorScheme
            {
                LineColor = line,
                BuyColor = line,
                SellColor = Shade(line, 0.6),
                DojiColor = Shade(line, 1.3),
            };
        }

        /// <summary>
        /// The colour with each channel scaled by the factor and kept within 0..255.
        /// </summary>
        private static Color Shade(Color color, double factor)
        {
            static int Scale(int c, double f) => (int)System.Math.Max(0, System.Math.Min(255, System.Math.Round(c * f)));
            return Color.FromArgb(color.A, Scale(color.R, factor), Scale(color.G, factor), Scale(color.B, factor));
        }
    }
}
