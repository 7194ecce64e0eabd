using System.Collections.Generic;
using System.Drawing;
using Platform.Renderers.LadderView.Model;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart.Internals;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// The ladder's price column. On the DOM ladder it places the platform's price column (겱.겱것:
    /// best bid and ask, last trade, high/low and marked prices; double-click re-centres, drag
    /// scrolls, Shift+click marks a price) among the control's columns; on the market depth ladder
    /// it lists the prices of one side's levels.
    /// </summary>
    internal class PriceColumnRenderer : ColumnRenderer
    {
        private readonly 겱.겱것 column;

        /// <summary>
        /// Price column of the DOM ladder.
        /// </summary>
        public PriceColumnRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, IRenderingNativeControl nativeControl, IMouseOnPriceProvider mouseOnPriceProvider, IPositionInfoProvider positionInfoProvider)
            : base(generalSettings, model, ScalperDataItemType.Spread)
        {
            this.column = new 겱.겱것(generalSettings, model, nativeControl, mouseOnPriceProvider, positionInfoProvider);
        }

        /// <summary>
        /// Price column of one side of the market depth ladder.
        /// </summary>
        public PriceColumnRenderer(ScalperGeneralSettings generalSettings, MDDataModel model, ScalperDataItemType dataType)
            : base(generalSettings, model, dataType)
        {
        }

        public bool HighLowVisible
        {
            get => this.column.HighLowVisible;
            set => this.column.HighLowVisible = value;
        }

        public bool DayHighLowZoneVisible
        {
            get => this.column.DayHighLowZoneVisible;
            set => this.column.DayHighLowZoneVisible = value;
        }

        public IEnumerable<NativeMenuItem> GenerateContextMenu() => this.column.걳();

        /// <summary>
        /// The platform's column, given this column's place and visibility.
        /// </summary>
        private 겱.겱것 Placed()
        {
            this.column.Visible = this.Visible;
            this.column.Rectangle = this.Rectangle;
            return this.column;
        }

        protected override string GetLevelText(MDDataItem item) => this.CurrentSymbol != null ? this.CurrentSymbol.FormatPrice(item.Price) : item.Price.ToString();

        public override void Draw(Graphics gr)
        {
            if (this.column == null)
                base.Draw(gr);
            else
                this.Placed().Draw(gr);
        }

        public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e) => base.ProcessMouseDown(e) || (this.column != null && this.Placed().ProcessMouseDown(e));

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e) => base.ProcessMouseMove(e) || (this.column != null && this.Placed().ProcessMouseMove(e));

        public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e) => (this.column != null && this.column.ProcessMouseUp(e)) | base.ProcessMouseUp(e);

        public override NativeCursors GetCursor(Point location)
        {
            var cursor = this.column?.GetCursor(location) ?? NativeCursors.None;
            return cursor != NativeCursors.None ? cursor : base.GetCursor(location);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.column?.OnThemeChanged();
        }

        public override void Localize()
        {
            base.Localize();
            this.column?.Localize();
            this.HeaderText = loc._("Price");
        }

        public override void Dispose()
        {
            this.column?.Dispose();
            base.Dispose();
        }
    }
}
