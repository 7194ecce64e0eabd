using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Group column with a volume histogram that fills the rows of the prices holding volume.
    /// </summary>
    internal abstract class ScalperGroupColumnNonzeroPricesWithVolumeHistogram : ScalperGroupColumnVolumeHistogram
    {
        protected ScalperGroupColumnNonzeroPricesWithVolumeHistogram(ScalperGeneralSettings settings, DOMDataModelBase model, IModifierKeys modifierKeys)
            : base(settings, model, modifierKeys)
        {
        }
    }
}
