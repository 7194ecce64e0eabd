/*
 * Draws a horizontal line across the ladder's rows area at the top edge of its middle row.
 * Calculate must run after ControlBounds and the model's row height are set: it stores the line's
 * Y, which Draw then uses. Reset clears that Y, and nothing is drawn until Calculate runs again.
 * The pen uses the user's colour when one is set, otherwise the theme's accent colour, and the
 * width from the settings.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Horizontal line through the row the ladder centres on, so the eye finds the middle of the
    /// book after each recentring.
    /// </summary>
    internal class CenterLineRenderer : ScalperRendererBase
    {
        private const string ColorSettingName = "CenterLineColor";
        private const string WidthSettingName = "CenterLineWidth";

        private readonly DOMDataModelBase model;
        private readonly ColorResource lineColor = new ColorResource();
        /// <summary>
        /// Color.Empty means no colour of the user's own, so the theme's accent colour is used.
        /// </summary>
        private Color customColor = Color.Empty;
        private int lineWidth = 1;
        /// <summary>
        /// -1 marks no line to draw; Calculate, Reset and Draw all check for it.
        /// </summary>
        private int centerY = -1;

        public CenterLineRenderer(DOMDataModelBase model)
        {
            this.model = model;
        }

        /// <summary>
        /// Rows area of the ladder the line spans.
        /// </summary>
        public Rectangle ControlBounds { get; set; }

        /// <summary>
        /// Finds the row in the middle of the rows area.
        /// </summary>
        public void Calculate()
        {
            // A zero row height would divide by zero below, and an empty area has no middle row.
            if (this.model == null || this.model.Tick_HeightPixel <= 0 || this.ControlBounds.Height <= 0)
            {
                this.centerY = -1;
                return;
            }

            // Whole rows only: a height of 100 with 12-pixel rows gives 8 rows, so centerY = Top +
            // 8 / 2 * 12 = Top + 48, the top edge of the fifth row.
            int rows = this.ControlBounds.Height / this.model.Tick_HeightPixel;
            this.centerY = this.ControlBounds.Top + rows / 2 * this.model.Tick_HeightPixel;
        }

        /// <summary>
        /// Forgets the line until it is calculated again for the new data.
        /// </summary>
        public void Reset()
        {
            this.centerY = -1;
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible || this.centerY < 0)
                return;

            using (var pen = new Pen(this.customColor.IsEmpty ? this.lineColor.Color : this.customColor, this.lineWidth))
                gr.DrawLine(pen, this.ControlBounds.Left, this.centerY, this.ControlBounds.Right, this.centerY);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.lineColor.Color = ThemeManager.Instance.CurrentTheme.AccentColor;
        }

        public override IList<SettingItem> Settings
        {
            get => new List<SettingItem>
            {
                new SettingItemColor(ColorSettingName, this.customColor.IsEmpty ? this.lineColor.Color : this.customColor, 10) { Text = loc._("Color") },
                new SettingItemInteger(WidthSettingName, this.lineWidth, 20) { Text = loc._("Width"), Minimum = 1, Maximum = 5 }
            };
            set
            {
                // A null list keeps the current colour and width.
                if (value == null)
                    return;
                if (value.GetItemByName(ColorSettingName) is SettingItemColor color)
                    this.customColor = color.Value;
                if (value.GetItemByName(WidthSettingName) is SettingItemInteger width)
                    this.lineWidth = (int)width.Value;
            }
        }

        public override void Dispose()
        {
            this.lineColor.Dispose();
            base.Dispose();
        }
    }
}
