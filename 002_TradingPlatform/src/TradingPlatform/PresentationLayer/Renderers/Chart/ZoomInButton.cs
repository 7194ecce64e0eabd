/*
 * Draws a plus sign: a horizontal stroke at Y + 9 and a vertical stroke at X + 10, over the base
 * background.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal class ZoomInButton : RendererButton
    {
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);

            gr.DrawLine(ContentPen, Bounds.X + 5, Bounds.Y + 9, Bounds.X + 15, Bounds.Y + 9);
            gr.DrawLine(ContentPen, Bounds.X + 10, Bounds.Y + 4, Bounds.X + 10, Bounds.Y + 14);
        }
    }
}
