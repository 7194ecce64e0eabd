/*
 * Makes the liquidity changes column draw the cumulative size change of each row side, under its
 * own header key.
 */
using ScalperInternals;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Sum of the Level 2 size changes at each price since the last reset.
    /// </summary>
    internal class CumulativeChangesColumnRenderer : LiquidityChangesColumnRenderer
    {
        public CumulativeChangesColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, ScalperLiquidityChangesCache cache, IRenderingNativeControl nativeControl)
            : base(generalSettings, model, cache, nativeControl)
        {
        }

        /// <summary>
        /// The base column draws whatever this returns for each side, so this override decides what
        /// the column shows.
        /// </summary>
        protected override double GetValue(SnapshotSide side) => side.Cumulative;

        protected override string HeaderKey => "Cumulative changes";
    }
}
