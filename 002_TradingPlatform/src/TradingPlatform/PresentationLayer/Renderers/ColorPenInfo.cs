/*
 * Plain holder for a main and secondary color, a pen and a value; no behavior.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    using System.Drawing;

    internal class ColorPenInfo
    {
        public Color MainColor;
        public Color SecondaryColor;
        public Pen Pen;
        public double Value;

        public ColorPenInfo()
        {
        }
    }
}
