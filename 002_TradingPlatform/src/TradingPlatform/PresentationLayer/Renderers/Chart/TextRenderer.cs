/*
 * Reports a fixed 50-by-20 size for any text and font given.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class TextRenderer
    {
        public static Size MeasureText(string text, Font font)
        {
            return new Size(50, 20);
        }
    }
}
