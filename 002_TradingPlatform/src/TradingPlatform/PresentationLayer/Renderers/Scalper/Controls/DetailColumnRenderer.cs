using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Time of the last quote at each level of a side of the market depth ladder.
    /// </summary>
    internal class DetailColumnRenderer : ColumnRenderer
    {
        public DetailColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        protected override string GetLevelText(MDDataItem item) => item.QuoteDateTime == default ? string.Empty : item.QuoteDateTime.ToLocalTime().ToString("HH:mm:ss");

        public override void Localize()
        {
            base.Localize();
            this.HeaderText = loc._("Time");
        }
    }
}
