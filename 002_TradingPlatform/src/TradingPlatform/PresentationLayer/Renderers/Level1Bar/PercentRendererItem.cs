/*
 * Colours a quote item's text by sign: a value starting with "-" uses the theme's sell colour, and
 * anything else, including empty text, uses the buy colour.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Level1Bar
{
    internal class PercentRendererItem : ToolbarRendererLevel1Item
    {
        private const string MINUS = "-";
        /// <summary>
        /// Both brushes stay null until OnThemeChanged runs.
        /// </summary>
        private Brush Negative;
        private Brush Positive;
        public override void UpdateValue()
        {
            base.UpdateValue();

            if (this.ValueText.StartsWith(MINUS))
                this.ValueFontBrush = Negative;
            else
                this.ValueFontBrush = Positive;
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            Negative = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
            Positive = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
        }
    }
}
