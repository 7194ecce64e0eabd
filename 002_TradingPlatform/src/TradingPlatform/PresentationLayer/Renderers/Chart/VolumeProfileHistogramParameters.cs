using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// One histogram for the volume profile histogram renderer: the volume analysis it shows and
    /// how it is drawn.
    /// </summary>
    public class VolumeProfileHistogramParameters
    {
        public VolumeAnalysisData VolumeAnalysisData { get; set; }

        public VolumeProfileHistogramSettings Settings { get; set; }
    }
}
