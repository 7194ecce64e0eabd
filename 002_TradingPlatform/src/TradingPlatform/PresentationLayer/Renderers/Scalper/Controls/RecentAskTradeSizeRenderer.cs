/*
 * Recent trade size column bound to the ask totals. Setting LevelType to Ask makes the base read
 * level.Ask.Cumulative, react to changes flagged as Ask, tint with the buy colour and reset only
 * the ask totals on a left click. The constructor passes displayAllLevels through unchanged, and
 * Localize replaces the base header.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Volume recently bought at each price (trades that lifted the offer).
    /// </summary>
    internal class RecentAskTradeSizeRenderer : RecentTradeSizeRenderer
    {
        public RecentAskTradeSizeRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, bool displayAllLevels, IRenderingNativeControl nativeControl)
            : base(generalSettings, model, displayAllLevels, nativeControl)
        {
        }

        public override RecentCumulativeLevelType LevelType => RecentCumulativeLevelType.Ask;

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Recent ask trade size");
        }
    }
}
