using System;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A small button that a drawing paints on the chart at a given point: a rounded box with its
    /// text, filled when active, outlined when the mouse is over it. A press and release over it is
    /// a click.
    /// </summary>
    public class UIButton
    {
        private const int HorizontalPadding = 6;
        private const int ButtonHeight = 20;

        private event Action<UIButton> click;
        private bool pressed;
        private Font font;
        private Color backColor, activeBackColor, textColor, activeTextColor, borderColor;

        public UIButton()
        {
            this.ApplyTheme();
        }

        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// An active button is drawn filled (a switched-on state).
        /// </summary>
        public bool IsActive { get; set; }

        protected bool IsHovered { get; private set; }

        /// <summary>
        /// Area of the button at its last paint.
        /// </summary>
        public Rectangle ClientRectangle { get; private set; }

        public void AddClickHandler(Action<UIButton> handler)
        {
            this.click += handler;
        }

        public virtual void ApplyTheme()
        {
            var theme = ThemeManager.Instance.CurrentTheme;
            this.font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.Regular9F;
            this.backColor = theme.SecondaryBackColor;
            this.activeBackColor = theme.PrimaryBackColor;
            this.textColor = theme.SecondaryTextColor;
            this.activeTextColor = theme.PrimaryTextColor;
            this.borderColor = theme.SecondaryTextColor;
        }

        /// <summary>
        /// Paints the button with its top left corner at (x, y).
        /// </summary>
        public virtual void Draw(Graphics gr, int x, int y)
        {
            string text = this.GetDrawText();
            var size = gr.MeasureString(text, this.font);
            this.ClientRectangle = new Rectangle(x, y, (int)Math.Ceiling(size.Width) + HorizontalPadding * 2, ButtonHeight);

            using (var back = new SolidBrush(this.IsActive ? this.activeBackColor : this.backColor))
                gr.FillRectangle(back, this.ClientRectangle);
            if (this.IsHovered)
            {
                using var border = new Pen(this.borderColor);
                gr.DrawRectangle(border, this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
            }
            using (var brush = new SolidBrush(this.IsActive ? this.activeTextColor : this.textColor))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                gr.DrawString(text, this.font, brush, this.ClientRectangle, format);
        }

        protected virtual string GetDrawText() => this.Text ?? string.Empty;

        public void ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            bool hovered = this.ClientRectangle.Contains(e.Location);
            if (hovered != this.IsHovered)
            {
                this.IsHovered = hovered;
                e.NeedRedraw = true;
            }
        }

        public void ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            this.pressed = this.ClientRectangle.Contains(e.Location);
        }

        public void ProcessMouseClick(ChartMouseNativeEventArgs e)
        {
            if (this.pressed && this.ClientRectangle.Contains(e.Location))
            {
                this.OnClick(e);
                e.NeedRedraw = true;
            }
            this.pressed = false;
        }

        protected virtual void OnClick(ChartMouseNativeEventArgs e)
        {
            this.click?.Invoke(this);
        }

        /// <summary>
        /// Shows a menu of the chart under the button.
        /// </summary>
        protected void ShowMenu(Chart chart, NativeContextMenu menu)
        {
            if (chart == null || menu == null)
                return;
            menu.Position = chart.PointToScreen(this.ClientRectangle.Left, this.ClientRectangle.Bottom);
            chart.ShowContextMenu(menu);
        }
    }
}
