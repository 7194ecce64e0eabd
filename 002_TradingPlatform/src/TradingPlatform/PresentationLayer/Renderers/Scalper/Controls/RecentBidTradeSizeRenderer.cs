/*
 * Recent trade size column bound to the bid totals. Setting LevelType to Bid makes the base read
 * level.Bid.Cumulative, react to changes flagged as Bid, tint with the sell colour and reset only
 * the bid totals on a left click. The constructor passes displayAllLevels through unchanged, and
 * Localize replaces the base header.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Volume recently sold at each price (trades that hit the bid).
    /// </summary>
    internal class RecentBidTradeSizeRenderer : RecentTradeSizeRenderer
    {
        public RecentBidTradeSizeRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, bool displayAllLevels, IRenderingNativeControl nativeControl)
            : base(generalSettings, model, displayAllLevels, nativeControl)
        {
        }

        public override RecentCumulativeLevelType LevelType => RecentCumulativeLevelType.Bid;

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Recent bid trade size");
        }
    }
}
