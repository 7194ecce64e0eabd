using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace LadderColumns
{
    /// <summary>
    /// An area of the ladder outside the columns (a button, a strip) that works on the ladder's
    /// model.
    /// </summary>
    internal abstract class LadderAreaBase : ScalperRendererBase
    {
        protected LadderAreaBase(Level2ModelBase model)
        {
            this.Model = model;
        }

        public Level2ModelBase Model { get; }
    }
}
