using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Group column whose histogram shows the volume of each price row.
    /// </summary>
    internal abstract class ScalperGroupColumnVolumeHistogram : ScalperGroupColumnHistogram
    {
        /// <summary>
        /// How the volume bars are drawn: one color per side, an opacity that follows the volume,
        /// or a light bar split into the row's single orders (market by order).
        /// </summary>
        public enum HistogramPresentation
        {
            FastView,
            Detailed,
            Hybrid
        }

        protected ScalperGroupColumnVolumeHistogram(ScalperGeneralSettings settings, DOMDataModelBase model, IModifierKeys modifierKeys)
            : base(settings, model, modifierKeys)
        {
        }
    }
}
