using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Price levels summed into one row of a zoomed-out footprint: Add adds a level's value of the
    /// field, ResetBarValue starts the next row. Any field asked for gives the summed value.
    /// </summary>
    public class HistogramBarCacheItem : IVolumeAnalysisItem
    {
        private readonly VolumeAnalysisField field;

        public HistogramBarCacheItem(VolumeAnalysisField field)
        {
            this.field = field;
        }

        public VolumeAnalysisField Field => this.field;

        public double Value { get; private set; }

        public int LevelsCount { get; private set; }

        public void Add(IVolumeAnalysisItem item)
        {
            if (item == null)
                return;
            this.Value += item.GetValue(this.field);
            this.LevelsCount++;
        }

        public void ResetBarValue()
        {
            this.Value = 0;
            this.LevelsCount = 0;
        }

        public double GetValue(VolumeAnalysisField field) => this.Value;
    }
}
