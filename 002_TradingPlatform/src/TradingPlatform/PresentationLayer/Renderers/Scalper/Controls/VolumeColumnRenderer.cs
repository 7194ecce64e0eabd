/*
 * Fills a column of one market depth side with each level's cumulative size instead of its own
 * size. It uses the symbol's quantity format, with lots and abbreviation applied, when a symbol is
 * set, and the renderer's own format when none is.
 */
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Cumulative size up to each level of a side of the market depth ladder.
    /// </summary>
    internal class VolumeColumnRenderer : ColumnRenderer
    {
        public VolumeColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        public bool AbbreviateVolumes { get; set; }

        protected override string GetLevelText(MDDataItem item) => this.CurrentSymbol != null ? this.CurrentSymbol.FormatQuantity(item.Cumulative, DisplayQuantityInLots, this.AbbreviateVolumes) : this.FormatQuantity(item.Cumulative);

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Volume");
        }
    }
}
