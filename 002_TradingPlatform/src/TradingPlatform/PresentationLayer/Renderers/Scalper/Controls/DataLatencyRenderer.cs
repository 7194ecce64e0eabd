/*
 * Paints a warning banner of fixed height at the top of its rectangle, showing the observer's
 * formatted message, but only while the observer reports a data delay. With no observer, nothing
 * is drawn. The text uses the main font of the general settings, centred on one line and trimmed
 * with an ellipsis.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Warning across the top of the ladder while the symbol's data arrives later than the
    /// latency limit.
    /// </summary>
    internal class DataLatencyRenderer : ScalperRendererBase
    {
        /// <summary>
        /// Height in pixels. The banner spans the full width but only this much height, whatever
        /// the rectangle's height.
        /// </summary>
        private const int BannerHeight = 20;

        private readonly ScalperGeneralSettings generalSettings;
        private readonly DOMDataModelBase model;
        private readonly IRenderingNativeControl nativeControl;
        private readonly DataLatencyObserver observer;
        private readonly ColorResource backColor = new ColorResource();
        private readonly ColorResource textColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        public DataLatencyRenderer(ScalperGeneralSettings generalSettings, DOMDataModelBase model, IRenderingNativeControl nativeControl, DataLatencyObserver observer)
        {
            this.generalSettings = generalSettings;
            this.model = model;
            this.nativeControl = nativeControl;
            this.observer = observer;
        }

        public override void Draw(Graphics gr)
        {
            // The delay is checked on every draw, so the banner appears and disappears at the
            // first redraw after the observer's state changes.
            if (!this.Visible || this.observer == null || !this.observer.HasDataDelay)
                return;

            var banner = new Rectangle(this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Width, BannerHeight);
            gr.FillRectangle(this.backColor.Brush, banner);
            gr.DrawString(this.observer.FormattedMessage, this.generalSettings.MainTextFont, this.textColor.Brush, banner, this.format);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // The warning colour at alpha 200 is nearly opaque, so the banner covers the rows
            // beneath it.
            this.backColor.Color = Color.FromArgb(200, ThemeManager.Instance.CurrentTheme.WarningColor);
            this.textColor.Color = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
        }

        public override void Dispose()
        {
            this.backColor.Dispose();
            this.textColor.Dispose();
            base.Dispose();
        }
    }
}
