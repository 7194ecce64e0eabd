/*
 * Base for the recent trade columns. Each row shows the cumulative traded volume for its price,
 * read from the model's RecentCumulativeLevelsCache and picked by the subclass's LevelType. The
 * volume is drawn as text over a histogram bar scaled to the model's MaxSize, and rows whose
 * ChangedLevels include this type get a tinted background. Clicks reset nothing here; they raise
 * events carrying the level types to reset. The colours follow the column's side and are set in
 * OnThemeChanged.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Volume traded recently at each price (from the model's recent cumulative levels), with the
    /// prices traded since the last tick marked. A click resets the column's totals, a click with
    /// the wheel button resets them for all recent trade columns.
    /// </summary>
    internal abstract class RecentTradeSizeRenderer : DOMRendererBase
    {
        /// <summary>
        /// When false, only rows whose AdditionalType includes Last are drawn.
        /// </summary>
        private readonly bool displayAllLevels;
        private readonly ColorResource changedBackColor = new ColorResource();
        private readonly ColorResource histogramColor = new ColorResource();

        protected RecentTradeSizeRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, bool displayAllLevels, IRenderingNativeControl nativeControl)
            : base(generalSettings, model)
        {
            this.displayAllLevels = displayAllLevels;
        }

        /// <summary>
        /// Totals the column shows.
        /// </summary>
        public abstract RecentCumulativeLevelType LevelType { get; }

        public event Action<RecentCumulativeLevelType> ResetRecentCumulativeSize;

        public event Action<RecentCumulativeLevelType> ResetRecentCumulativeSizeMouseWheel;

        /// <summary>
        /// This is null when the model is not a DOMDataModelBase, which leaves every cell empty.
        /// </summary>
        protected DOMDataModelBase ScalperModel => this.model as DOMDataModelBase;

        protected override void DrawCell(Graphics gr, int index, ScalperDataItemBase item, Rectangle cell)
        {
            if (!this.displayAllLevels && (item.AdditionalType & ScalperDataItemAdditionalType.Last) == 0)
                return;

            var cache = this.ScalperModel?.RecentCumulativeLevelsCache;
            if (cache == null || !cache.TryGetLevel(item.Price, out var level))
                return;

            // Any LevelType other than Ask or Bid reads the Last totals.
            double volume = this.LevelType == RecentCumulativeLevelType.Ask ? level.Ask.Cumulative
                : this.LevelType == RecentCumulativeLevelType.Bid ? level.Bid.Cumulative
                : level.Last.Cumulative;
            if (volume <= 0)
                return;

            // LevelType is tested as a flag against ChangedLevels, so one level can be marked as
            // changed for several types at once.
            if ((level.ChangedLevels & this.LevelType) != 0)
                gr.FillRectangle(this.changedBackColor.Brush, cell);

            if (this.model.MaxSize > 0)
            {
                // The bar width is the volume's share of MaxSize, capped at the full cell. With an
                // 80-pixel cell and MaxSize 200, a volume of 50 gives a 20-pixel bar, and a volume
                // of 300 gives the full 80.
                int width = (int)(cell.Width * Math.Min(1, volume / this.model.MaxSize));
                gr.FillRectangle(this.histogramColor.Brush, cell.X, cell.Y + 1, width, cell.Height - 2);
            }

            this.DrawText(gr, this.FormatQuantity(volume), this.textColor.Brush, cell);
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            // A click off the price rows keeps its base handling.
            if (double.IsNaN(this.GetPrice(e.Location)))
                return base.ProcessMouseClick(e);

            // A left click resets only this column's type. The middle button raises the other
            // event with Last, Ask and Bid combined, so every recent trade column can be reset at
            // once.
            if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Left)
                this.ResetRecentCumulativeSize?.Invoke(this.LevelType);
            else if (e.Button == TradingPlatform.BusinessLayer.Native.NativeMouseButtons.Middle)
                this.ResetRecentCumulativeSizeMouseWheel?.Invoke(RecentCumulativeLevelType.Last | RecentCumulativeLevelType.Ask | RecentCumulativeLevelType.Bid);
            else
                return base.ProcessMouseClick(e);

            return true;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            var sideColor = this.LevelType == RecentCumulativeLevelType.Bid ? theme.SellColor : this.LevelType == RecentCumulativeLevelType.Ask ? theme.BuyColor : theme.AccentColor;
            // Both colours are translucent tints of the side colour. The histogram is more opaque
            // than the changed-row background, so it stays visible on top of it.
            this.changedBackColor.Color = Color.FromArgb(48, sideColor);
            this.histogramColor.Color = Color.FromArgb(80, sideColor);
        }

        public override void Dispose()
        {
            this.changedBackColor.Dispose();
            this.histogramColor.Dispose();
            base.Dispose();
        }
    }
}
