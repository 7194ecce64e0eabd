using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Holds the indicator renderers of one chart window, draws them and gives their range to the
    /// window's auto scale. In the main window it stands twice in the renderers list, under and
    /// over the price: the first pass draws the indicators that sit on the background, the second
    /// pass the others.
    /// </summary>
    public class ChartIndicatorStorageRenderer : ChartBaseRenderer
    {
        private readonly bool splitBackground;
        private bool backgroundPass = true;

        public List<ChartIndicatorRenderer> Indicators { get; } = new List<ChartIndicatorRenderer>();

        public ChartIndicatorStorageRenderer(Chart chart, bool splitBackground)
        {
            this.splitBackground = splitBackground;
            // The indicators of a window take part in its auto scale until the user turns it off.
            this.UseInAutoScale = true;
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            bool background = this.backgroundPass;
            if (this.splitBackground)
                this.backgroundPass = !this.backgroundPass;

            for (int i = 0; i < this.Indicators.Count; i++)
            {
                var indicator = this.Indicators[i];
                if (this.splitBackground && indicator.IsBackGround != background)
                    continue;

                indicator.Draw(gr, window, windowsContainer, advParams);
            }
        }

        /// <summary>
        /// Joined range of the visible indicators.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            min = double.MaxValue;
            max = double.MinValue;
            bool found = false;
            foreach (var indicator in this.Indicators)
            {
                if (!indicator.Visible || !indicator.FindMinMax(out double iMin, out double iMax, window) || iMin > iMax)
                    continue;

                min = System.Math.Min(min, iMin);
                max = System.Math.Max(max, iMax);
                found = true;
            }
            return found;
        }
    }
}
