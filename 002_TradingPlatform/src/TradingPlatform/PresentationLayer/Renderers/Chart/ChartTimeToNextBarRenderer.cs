/*
 * Draws the countdown text that the main series' cash item returns in the lower-right corner of a
 * chart window, and exposes its visibility, font and color as settings. Draw gets the font and
 * brush from ThemeChanged or from the Settings setter. It reads the chart's state on every call.
 * Whether the move-to-begin command is enabled, or clusters are shown, picks the right margin. A
 * bottom-docked info window that reaches the text's x position pushes the text up by that window's
 * height.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.View;
using TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartTimeToNextBarRenderer : ChartBaseRenderer
    {
        /// <summary>
        /// Right margin used when the move-to-begin button is enabled or cluster view is visible,
        /// so the text clears that corner; otherwise RightOffset applies.
        /// </summary>
        private const int DefaultLastRight = 27;
        private const int RightOffset = 5;

        private Font font;
        private SolidBrush brushColor;

        private TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart;

        public ChartTimeToNextBarRenderer(TradingPlatform.PresentationLayer.Renderers.Chart.Chart chart)
        {
            this.chart = chart;
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // Font and brush are replaced on every theme change, so a font or color chosen through
            // Settings is overwritten by the theme's values.
            this.font = Fonts.Bold12F;
            this.brushColor = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var advancedParams = advParams as ChartRendererDrawingAdvancedParams;
            if (advancedParams == null || advancedParams.MainPriceRenderer == null)
            {
                return;
            }

            // Only cash-item series provide a countdown; for any other series type nothing is
            // drawn.
            if (!(advancedParams.MainPriceRenderer.Series is ChartCashItemSeries cc))
            {
                return;
            }

            if (!Visible)
            {
                return;
            }

            try
            {
                // A null or empty countdown skips drawing entirely.
                var timeToNextBarText = cc.CashItem.GetTimeToNext();
                if (!string.IsNullOrEmpty(timeToNextBarText))
                {
                    // A new command is built here only so its Enabled state can be read.
                    var moveToBeginChartCommand = new MoveToBeginChartCommand(this.chart);
                    var lastRight = moveToBeginChartCommand.Enabled || (this.chart.VolumeAnalysisRenderersSet != null && this.chart.VolumeAnalysisRenderersSet.ClusterVisible) ? DefaultLastRight : RightOffset;

                    var clientRectangle = window.ClientRectangle;
                    // Clipping to the window's client area keeps the text inside this window until
                    // ResetClip below.
                    gr.SetClip(clientRectangle);

                    var sizeText = gr.MeasureString(timeToNextBarText, this.font);

                    // Right-aligns the text, e.g. a client right edge of 400, a margin of 27 and
                    // text 60 wide give x = 313.
                    var xPosition = (int)(clientRectangle.Right - lastRight - sizeText.Width);
                    // The text sits flush with the bottom edge, or 5 pixels lower when the
                    // scroller's additional area is shown.
                    var yPosition = window.WindowsContainer.scrollerRenderer.AdditionalVisability ? (int)(clientRectangle.Bottom - sizeText.Height) + 5 : (int)(clientRectangle.Bottom - sizeText.Height);

                    // When a bottom-docked info window's last bounds reach the text's left x, the
                    // two would overlap, so the text moves up by the info window's height.
                    if (advancedParams.EvnorixChart.InfoWindowRenderer.Docked == InfoWindowDockingType.Bottom)
                    {
                        if (advancedParams.EvnorixChart.InfoWindowRenderer.LastBounds.Right >= xPosition)
                        {
                            yPosition -= advancedParams.EvnorixChart.InfoWindowRenderer.LastBounds.Height;
                        }
                    }

                    gr.DrawString(timeToNextBarText, this.font, this.brushColor, xPosition, yPosition, Utils.StringFormatNearCenter);

                    gr.ResetClip();
                }
            }
            catch
            {
            }
        }

        public override IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();
                var cmd = new ShowTimeToNextBarChartCommand(this);
                // Every item shares one separator group, titled with the command's localized name.
                var generalSG = new SettingItemSeparatorGroup(loc._(cmd.VisualName, null, "General"), 30);

                // When the command is not visible, an empty list is returned.
                if (cmd.Visible)
                {
                    SettingItem item = new SettingItemBoolean("Visible", Visible)
                    {
                        Text = loc._("Visible", null, "General"),
                        SeparatorGroup = generalSG
                    };

                    settings.Add(item);

                    // The font and color items are offered only once ThemeChanged or the setter
                    // has assigned them.
                    if (this.font != null)
                    {
                        item = new SettingItemFont("Font", this.font)
                        {
                            Text = loc._("Font", null, "General"),
                            SeparatorGroup = generalSG
                        };

                        settings.Add(item);
                    }

                    if (this.brushColor != null)
                    {
                        item = new SettingItemColor("Color", this.brushColor.Color)
                        {
                            Text = loc._("Color", null, "General"),
                            SeparatorGroup = generalSG
                        };

                        settings.Add(item);
                    }
                }

                return settings;
            }

            // Each item is applied only if it is present with the expected type, so a partial list
            // leaves the other values unchanged.
            set
            {
                var brush = value.GetItemByName("Color") as SettingItemColor;
                if (brush != null)
                {
                    this.brushColor = new SolidBrush(brush.Value);
                }

                var fontItem = value.GetItemByName("Font") as SettingItemFont;
                if (fontItem != null)
                {
                    this.font = fontItem.Value;
                }

                var visibleItem = value.GetItemByName("Visible") as SettingItemBoolean;
                if (visibleItem != null)
                {
                    Visible = (bool)visibleItem.Value;
                }
            }
        }

        public override void Dispose()
        {
            this.chart = null;
            base.Dispose();
        }
    }
}
