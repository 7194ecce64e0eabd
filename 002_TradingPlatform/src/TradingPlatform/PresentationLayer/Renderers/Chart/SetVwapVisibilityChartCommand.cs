/*
 * A chart command that reads or writes one of five VWAP visibility flags on the chart's
 * VolumeAnalysisRenderersSet, picked by Index, for VisibilityChartCommandBase. VisualName includes
 * the index, so index 3 shows as "VWAP 3".
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows or hides the chart's VWAP line number Index (1 to 5).
    /// </summary>
    public class SetVwapVisibilityChartCommand : VisibilityChartCommandBase
    {
        public SetVwapVisibilityChartCommand(Chart chart, int index, bool? visibility = null)
            : base(chart, visibility)
        {
            this.Index = index;
        }

        public int Index { get; }

        public override string VisualName => "VWAP " + this.Index;

        protected override bool GetVisible()
        {
            var set = this.Chart.VolumeAnalysisRenderersSet;
            // Every flag here carries its number, VwapVisible1 included, unlike the step-profile
            // flags. An index outside 1 to 5 reads as hidden.
            return this.Index switch
            {
                1 => set.VwapVisible1,
                2 => set.VwapVisible2,
                3 => set.VwapVisible3,
                4 => set.VwapVisible4,
                5 => set.VwapVisible5,
                _ => false
            };
        }

        protected override void SetVisible(bool visible)
        {
            var set = this.Chart.VolumeAnalysisRenderersSet;
            // An index outside 1 to 5 matches no case, so nothing is written and the flags keep
            // their values.
            switch (this.Index)
            {
                case 1: set.VwapVisible1 = visible; break;
                case 2: set.VwapVisible2 = visible; break;
                case 3: set.VwapVisible3 = visible; break;
                case 4: set.VwapVisible4 = visible; break;
                case 5: set.VwapVisible5 = visible; break;
            }
        }
    }
}
