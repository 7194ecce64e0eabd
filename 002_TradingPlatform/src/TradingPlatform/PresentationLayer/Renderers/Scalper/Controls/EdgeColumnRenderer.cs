using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Outer column of a side of the market depth ladder: the depth of each level, 1 for the best.
    /// </summary>
    internal class EdgeColumnRenderer : ColumnRenderer
    {
        public EdgeColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        protected override string GetLevelText(MDDataItem item) => (this.SideItems.IndexOf(item) + 1 + this.DataModel.LevelTop).ToString();

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("#");
        }
    }
}
