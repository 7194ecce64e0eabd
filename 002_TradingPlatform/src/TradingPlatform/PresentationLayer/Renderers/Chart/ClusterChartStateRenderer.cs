/*
 * Draws a round badge showing whether the cluster max-view mode of the chart is on, reusing
 * layout, hover and click handling from ChartToBeginRenderer. CreateChartCommand builds the
 * max-view command and keeps it as an ICheckable, so DrawState can pick one of two icon glyphs
 * from its IsActive state. The badge is offered only while the chart's cluster view is visible.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ClusterChartStateRenderer : ChartToBeginRenderer
    {
        private ICheckable _clusterChartMaxView;

        public ClusterChartStateRenderer(Chart chart) : base(chart)
        {
        }

        /// <summary>
        /// DrawState reads the field set here, so the base must call this before drawing.
        /// </summary>
        protected override IChartCommand CreateChartCommand()
        {
            var maxView = new ClusterMaxViewChartCommand(Chart);
            _clusterChartMaxView = maxView;
            return maxView;
        }

        protected override void DrawState(Graphics gr)
        {
            // The smoothing mode is restored at the end so later drawing on the same Graphics is
            // unaffected.
            var oldSmoothingMode = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            var contentColor = IsHover ? ContentColorHover : ContentColor;

            // Moves the badge rectangle 22 px up from where the base placed it.
            tobeginRect.Y -= 22;

            BaseDrawHelper.FillRoundedRectangle(
                gr,
                tobeginRect,
                10,
                (_clusterChartMaxView.IsActive ? '\ue69b' : '\ue61b').ToString(),
                backBrush,
                contentColor,
                null,
                false,
                stringFormat,
                TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.ChartIconsFont12,
                false,
                false,
                2);

            gr.SmoothingMode = oldSmoothingMode;
        }

        /// <summary>
        /// Ties the badge to the cluster renderer's visibility rather than to a chart type.
        /// </summary>
        protected override bool IsAllowedForCurrentChartType(Chart chart)
        {
            return chart.VolumeAnalysisRenderersSet.ClusterVisible;
        }
    }
}
