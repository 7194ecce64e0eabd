/*
 * A chart command that reads or writes one of five step-profile visibility flags on the chart's
 * VolumeAnalysisRenderersSet, chosen by Index. These overrides supply the read and the write that
 * VisibilityChartCommandBase works with. The optional visibility goes straight to the base
 * constructor.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows or hides the chart's step profile number Index (1 to 5).
    /// </summary>
    public class SetStepProfileVisibilityChartCommand : VisibilityChartCommandBase
    {
        public SetStepProfileVisibilityChartCommand(Chart chart, int index, bool? visibility = null)
            : base(chart, visibility)
        {
            this.Index = index;
        }

        public int Index { get; }

        public override string VisualName => "Step profile " + this.Index;

        protected override bool GetVisible()
        {
            var set = this.Chart.VolumeAnalysisRenderersSet;
            // Index 1 maps to StepProfileVisible, which has no number suffix, and 2 to 5 map to
            // the suffixed flags; any other index reads as hidden.
            return this.Index switch
            {
                1 => set.StepProfileVisible,
                2 => set.StepProfileVisible2,
                3 => set.StepProfileVisible3,
                4 => set.StepProfileVisible4,
                5 => set.StepProfileVisible5,
                _ => false
            };
        }

        protected override void SetVisible(bool visible)
        {
            var set = this.Chart.VolumeAnalysisRenderersSet;
            // The constructor does not limit Index, so an index outside 1 to 5 matches no case and
            // leaves every flag as it was.
            switch (this.Index)
            {
                case 1: set.StepProfileVisible = visible; break;
                case 2: set.StepProfileVisible2 = visible; break;
                case 3: set.StepProfileVisible3 = visible; break;
                case 4: set.StepProfileVisible4 = visible; break;
                case 5: set.StepProfileVisible5 = visible; break;
            }
        }
    }
}
