using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Plugins.DOMOrderQueue
{
    /// <summary>
    /// Element of the ladder drawn over its Level 2 rows (such as the popup of an order queue).
    /// </summary>
    internal abstract class ScalperBaseLevel2Element : ScalperRendererBase
    {
        protected ScalperBaseLevel2Element(ScalperGeneralSettings generalSettings, Level2ModelBase level2Model)
        {
            this.MainScalperRenderer = generalSettings;
            this.Level2Model = level2Model;
        }

        /// <summary>
        /// Settings of the ladder the element belongs to.
        /// </summary>
        protected ScalperGeneralSettings MainScalperRenderer { get; }

        protected Level2ModelBase Level2Model { get; }
    }
}
