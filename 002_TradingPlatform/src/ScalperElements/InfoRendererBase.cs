using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperElements
{
    /// <summary>
    /// Base of the information strips shown with the ladder (such as the day's high-low range):
    /// they draw figures of the ladder's model across their own rectangle.
    /// </summary>
    internal abstract class InfoRendererBase : ScalperRendererBase
    {
        protected readonly ScalperGeneralSettings settings;

        /// <summary>
        /// The ladder's data; the strip reads its symbol, prices and range.
        /// </summary>
        protected readonly Level2ModelBase model;

        protected InfoRendererBase(ScalperGeneralSettings settings, Level2ModelBase model)
        {
            this.settings = settings;
            this.model = model;
        }
    }
}
