/*
 * Combines several chart renderers into one renderer. Draw, ThemeChanged, Localize and Dispose
 * walk Renderers in list order, so later parts are painted over earlier ones. FindMinMax merges
 * the ranges of the visible parts.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// A renderer made of other renderers, drawn in list order as one; diagrams hand their series
    /// down to every part.
    /// </summary>
    public class ChartCompositeRenderer : ChartBaseRenderer
    {
        public List<ChartBaseRenderer> Renderers { get; } = new List<ChartBaseRenderer>();

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            // A hidden composite draws nothing, even when its parts are visible.
            if (!this.Visible)
                return;

            foreach (var renderer in this.Renderers)
            {
                // Hidden parts are skipped, and the others draw in turn on the same Graphics.
                if (renderer.Visible)
                    renderer.Draw(gr, window, windowsContainer, advParams);
            }
        }

        /// <summary>
        /// The union of the parts' ranges; false when no part has one.
        /// </summary>
        public override bool FindMinMax(out double min, out double max, ChartWindow window)
        {
            // The seeds lose to any real value. For part ranges 1..5 and 3..8 the result is 1..8.
            // If no part reports a range, min stays MaxValue and max stays MinValue, so callers
            // must check the return value.
            min = double.MaxValue;
            max = double.MinValue;
            bool found = false;
            foreach (var renderer in this.Renderers)
            {
                // Invisible parts and parts that report no range add nothing.
                if (!renderer.Visible || !renderer.FindMinMax(out double partMin, out double partMax, window))
                    continue;

                min = System.Math.Min(min, partMin);
                max = System.Math.Max(max, partMax);
                found = true;
            }
            return found;
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // Every part gets the theme change, hidden ones included.
            foreach (var renderer in this.Renderers)
                renderer.ThemeChanged(applyToTable);
        }

        public override void Localize()
        {
            base.Localize();
            foreach (var renderer in this.Renderers)
                renderer.Localize();
        }

        public override void Dispose()
        {
            // Parts are disposed and then removed, so after Dispose the Renderers list is empty.
            foreach (var renderer in this.Renderers)
                renderer.Dispose();
            this.Renderers.Clear();
            base.Dispose();
        }
    }
}
