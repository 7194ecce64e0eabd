using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Market maker or exchange that quotes each level of a side of the market depth ladder.
    /// </summary>
    internal class InfoColumnRenderer : ColumnRenderer
    {
        public InfoColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        protected override string GetLevelText(MDDataItem item) => item.Broker ?? string.Empty;

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("MMID");
        }
    }
}
