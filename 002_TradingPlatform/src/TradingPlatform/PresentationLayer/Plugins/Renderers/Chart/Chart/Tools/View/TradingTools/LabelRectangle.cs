using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools
{
    /// <summary>
    /// A plate variant that places a warning caption to the right of whichever control currently
    /// ends the plate.
    /// </summary>
    internal class LabelRectangle : LabelBase
    {
        private readonly InfoRectangleController infoController;
        private Brush labelTextBrush;

        /// <summary>
        /// The reported width includes the caption, so hit testing and layout cover it. Only Width
        /// is added, so X of the caption is assumed to follow the base rectangle.
        /// </summary>
        public override Rectangle Rectangle
        {
            get
            {
                var rect = base.Rectangle;
                return new Rectangle(rect.X, rect.Y, rect.Width + infoController.Rectangle.Width, rect.Height);
            }
            set => base.Rectangle = value;
        }

        public LabelRectangle(IOrder order, ChartTradingToolsRenderer renderer, TradingToolBaseStyle baseStyle, SlTpTradingToolStyle tradingToolStyle) : base(order, renderer, baseStyle, tradingToolStyle)
        {
            infoController = new InfoRectangleController()
            {
                Text = LocalizedStrings.WarningCaption()
            };
        }

        public override void Initialize()
        {
            base.Initialize();

            infoController.Font = Resources.Fonts.UbuntuRegular11;
            infoController.TextYCorrection = -2;
        }

        public override void Draw(Graphics gr, ChartWindow window)
        {
            base.Draw(gr, window);

            // This picks the rightmost visible control. When collapsed, it is the price label if
            // shown, otherwise the collapse button. When expanded, it is the price label, or the
            // close button if the label is hidden.
            InfoRectangleController glyphController = IsCollapsed ? (priceController.IsVisible ? priceController : this.glyphController) : (tradingToolStyle.ShowPriceLabel ? priceController : closeGlyphController);

            // 5 px gap after the chosen control, on the plate's row.
            infoController.Location = new Point(glyphController.Rectangle.Right + 5, Location.Y);
            infoController.Draw(gr, tradingToolStyle.PriceLabelBackgroundStyle.Brush, tradingToolStyle.PriceLabelBackgroundStyle.Pen, labelTextBrush);
        }

        public override bool CheckMouseDown(Point point)
        {
            return base.CheckMouseDown(point) || infoController.CheckMouseDown(point);
        }
        public override bool CheckIsMouseIn(Point point)
        {
            return base.CheckIsMouseIn(point) || infoController.CheckIsMouseIn(point);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            infoController?.OnThemeChanged();

            // The caption text uses the theme warning colour, not the style's text brush. It is
            // rebuilt on every theme change.
            labelTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor);
        }
        private protected override void Renew()
        {
            base.Renew();

            // Clears caption hover along with the base controls. CheckIsMouseIn here never sets it
            // back to true.
            infoController.IsHovered = false;
        }
    }
}
