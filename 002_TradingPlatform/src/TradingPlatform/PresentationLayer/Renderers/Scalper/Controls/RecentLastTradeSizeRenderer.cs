/*
 * Recent trade size column for buys and sells together. Setting LevelType to Last makes the base
 * read level.Last.Cumulative and tint with the accent colour. The constructor always passes true
 * for displayAllLevels, so every row with volume is shown, not only rows flagged as Last.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Volume recently traded at each price, buys and sells together.
    /// </summary>
    internal class RecentLastTradeSizeRenderer : RecentTradeSizeRenderer
    {
        public RecentLastTradeSizeRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl)
            : base(generalSettings, model, true, nativeControl)
        {
        }

        public override RecentCumulativeLevelType LevelType => RecentCumulativeLevelType.Last;

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Recent last trade size");
        }
    }
}
