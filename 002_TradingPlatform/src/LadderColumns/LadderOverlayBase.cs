using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace LadderColumns
{
    /// <summary>
    /// Something drawn over the ladder's columns (a notification, a hint) that works on the
    /// ladder's model.
    /// </summary>
    internal abstract class LadderOverlayBase : ScalperRendererBase
    {
        protected LadderOverlayBase(ScalperGeneralSettings generalSettings, Level2ModelBase model)
        {
            this.GeneralSettings = generalSettings;
            this.Model = model;
        }

        protected ScalperGeneralSettings GeneralSettings { get; }

        public Level2ModelBase Model { get; }
    }
}
