/*
 * Row record that extends Level2DataItemBase with a quote time, back and font colors, a separator
 * pen and two internal values.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public class MDDataItem : Level2DataItemBase
    {
        public System.DateTime QuoteDateTime;

        public Color BackColor;

        public Color FontColor;

        internal double valTL;

        internal double valTR;

        public Pen separatorPen;
    }
}
