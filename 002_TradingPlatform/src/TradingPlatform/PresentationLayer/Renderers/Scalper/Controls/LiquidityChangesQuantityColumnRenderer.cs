/*
 * Reuses the liquidity changes column to show, for each price, how many times the liquidity
 * changed rather than by how much. GetValue reads LiquidityChangesCount, so when both sides are
 * shown the two counts are added, and FormatValue prints a whole number. The header key gets the
 * same Bid or Ask prefix as in the base column.
 */
using ScalperInternals;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Number of times the Level 2 size at each price changed since the last reset.
    /// </summary>
    internal class LiquidityChangesQuantityColumnRenderer : LiquidityChangesColumnRenderer
    {
        public LiquidityChangesQuantityColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, ScalperLiquidityChangesCache cache, IRenderingNativeControl nativeControl)
            : base(generalSettings, model, cache, nativeControl)
        {
        }

        protected override double GetValue(SnapshotSide side) => side.LiquidityChangesCount;

        protected override string FormatValue(double value) => value.ToString("0");

        protected override string HeaderKey => "Quantity liquidity changes";
    }
}
