/*
 * Draws, in each ladder row, a value read from a ScalperLiquidityChangesCache for the row's price.
 * DataType decides whether the value comes from the bid side, the ask side or the sum of both.
 * GetValue, FormatValue and HeaderKey are the hooks a subclass overrides to show another per-side
 * figure with the same layout, sign and colour rules. A left click on a price inside the column
 * raises ResetRecentCumulativeSize and is consumed; any other click goes to the base handler.
 * Localize builds the header from DataType and HeaderKey.
 */
using System;
using System.Drawing;
using ScalperInternals;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Last change of the Level 2 size at each price (added liquidity positive, pulled liquidity
    /// negative) on the bid side, the ask side or both. A click on the column resets its values.
    /// </summary>
    internal class LiquidityChangesColumnRenderer : DOMRendererBase
    {
        /// <summary>
        /// When this is null, no cells are drawn.
        /// </summary>
        protected readonly ScalperLiquidityChangesCache cache;

        private readonly ColorResource addedColor = new ColorResource();
        private readonly ColorResource removedColor = new ColorResource();

        public LiquidityChangesColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, ScalperLiquidityChangesCache cache, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
            this.cache = cache;
        }

        /// <summary>
        /// Bid and Ask each pick one side, and any other value sums both sides. This also picks the
        /// header prefix in Localize.
        /// </summary>
        public LiquidityChangesDataType DataType { get; set; }

        /// <summary>
        /// Raised when the user resets the column's values.
        /// </summary>
        public event Action ResetRecentCumulativeSize;

        /// <summary>
        /// Value shown for one side of a price.
        /// </summary>
        protected virtual double GetValue(SnapshotSide side) => side.ChangeSize;

        protected virtual string HeaderKey => "Liquidity changes";

        protected virtual string FormatValue(double value) => this.FormatQuantity(value);

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            // A price with no entry in the cache leaves its cell empty.
            if (this.cache == null || !this.cache.TryGetLevel(item.Price, out var snapshot))
                return;

            double value;
            switch (this.DataType)
            {
                case LiquidityChangesDataType.Bid:
                    value = this.GetValue(snapshot.Bid);
                    break;
                case LiquidityChangesDataType.Ask:
                    value = this.GetValue(snapshot.Ask);
                    break;
                default:
                    value = this.GetValue(snapshot.Bid) + this.GetValue(snapshot.Ask);
                    break;
            }

            // Zero and NaN leave the cell blank, so only prices with a change show text.
            if (value == 0 || double.IsNaN(value))
                return;

            // The magnitude is formatted and the sign is added back by hand. A value of -3 draws
            // as "-3" in the removed colour, and +3 draws as "3" in the added colour.
            string text = this.FormatValue(Math.Abs(value));
            this.DrawText(gr, value < 0 ? "-" + text : text, value > 0 ? this.addedColor.Brush : this.removedColor.Brush, cell);
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            // Only a left click whose location maps to a price (GetPrice is not NaN) resets the
            // values; anything else falls through to the base handler.
            if (e.Button != TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left || double.IsNaN(this.GetPrice(e.Location)))
                return base.ProcessMouseClick(e);

            this.ResetRecentCumulativeSize?.Invoke();
            return true;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.addedColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            this.removedColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        public override void Localize()
        {
            base.Localize();
            // The prefix is joined before the lookup. With Bid and the default key, the lookup is
            // "Bid Liquidity changes"; the combined type looks up the bare key.
            string side = this.DataType == LiquidityChangesDataType.Bid ? "Bid " : this.DataType == LiquidityChangesDataType.Ask ? "Ask " : string.Empty;
            this.HeaderText = loc._(side + this.HeaderKey);
        }

        public override void Dispose()
        {
            this.addedColor.Dispose();
            this.removedColor.Dispose();
            base.Dispose();
        }
    }
}
