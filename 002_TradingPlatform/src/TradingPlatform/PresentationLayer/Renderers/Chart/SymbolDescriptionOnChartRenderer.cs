/*
 * Draws the current symbol's name, description and aggregation as large, faint text centered in a
 * chart window, stacked in that order from top to bottom. The fonts, and the brush through
 * FontColor, are assigned here only in ThemeChanged, which Draw relies on having run. Dispose
 * releases them together with the three string formats.
 */
using System.Drawing;
using System.Drawing.Text;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class SymbolDescriptionOnChartRenderer : ChartBaseRenderer, IInstrumentProvider, IInstrumentableRenderer
    {
        private Font currentMarketFont;
        private Font symbolDescriptionOnChartFont;
        private Color fontColor;
        private SolidBrush fontBrush;
        private readonly StringFormat symbolFormat;
        private readonly StringFormat aggregationFormat;
        private readonly StringFormat descriptionFormat;

        private HistoryAggregation historyAggregation;
        private Symbol instrument;

        public Color FontColor
        {
            get => fontColor;
            set
            {
                // An equal color keeps the existing brush; any change builds a new SolidBrush.
                if (fontColor.Equals(value))
                    return;

                fontColor = value;
                fontBrush = new SolidBrush(fontColor);
            }
        }

        public HistoryAggregation Aggregation
        {
            get => historyAggregation;
            set => historyAggregation = value;
        }

        public Symbol Instrument
        {
            get => instrument;
            set => instrument = value;
        }

        public SymbolDescriptionOnChartRenderer()
        {
            // Every format centers horizontally, and the vertical alignment decides which edge
            // sits at the y given to DrawString. Far puts the name's bottom there, Center the
            // description's middle, and Near the aggregation's top.
            symbolFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Far
            };

            descriptionFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };

            aggregationFormat = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Near
            };
        }
        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (!Visible)
                return;
            // Only the clip bounds rectangle is saved, and it is restored as a rectangle after
            // drawing.
            var state = gr.ClipBounds;
            gr.SetClip(window.ClientRectangle);

            var x = window.ClientRectangle.X + window.ClientRectangle.Width / 2;
            var y = window.ClientRectangle.Y + window.ClientRectangle.Height / 2;

            var instrumentName = Instrument?.Name ?? string.Empty;
            var instrumentDescription = Instrument?.Description ?? string.Empty;
            var aggregation = Aggregation?.ToString() ?? string.Empty;
            // Half the description's height spaces the three lines. For example, a client
            // rectangle of 800x600 at the origin gives x=400 and y=300; a 46-pixel-high
            // description gives padding 23, so the name ends at 277 and the aggregation starts at
            // 323.
            var padding = gr.MeasureString(instrumentDescription, symbolDescriptionOnChartFont).Height / 2;

            gr.DrawString(instrumentName, currentMarketFont, fontBrush, x, y - padding, symbolFormat);
            gr.DrawString(instrumentDescription, symbolDescriptionOnChartFont, fontBrush, x, y, descriptionFormat);
            gr.DrawString(aggregation, symbolDescriptionOnChartFont, fontBrush, x, y + padding, aggregationFormat);

            gr.SetClip(state);
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);
            // An alpha of 25 out of 255 keeps the theme's text color but makes the text mostly
            // transparent.
            FontColor = Color.FromArgb(25, ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            currentMarketFont = new Font(Plugins.Resources.FontNames.Ubuntu, 50f, FontStyle.Regular);
            symbolDescriptionOnChartFont = new Font(Plugins.Resources.FontNames.Ubuntu, 30f, FontStyle.Regular);
        }

        public override void Dispose()
        {
            fontBrush.Dispose();
            symbolDescriptionOnChartFont.Dispose();
            currentMarketFont.Dispose();
            aggregationFormat.Dispose();
            descriptionFormat.Dispose();
            symbolFormat.Dispose();
            base.Dispose();
        }
    }
}
