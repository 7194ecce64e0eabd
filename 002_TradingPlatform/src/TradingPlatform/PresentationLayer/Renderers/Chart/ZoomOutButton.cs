/*
 * Draws a minus sign as one horizontal stroke at Y + 9 over the base background.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal class ZoomOutButton : RendererButton
    {
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);

            gr.DrawLine(ContentPen, Bounds.X + 4, Bounds.Y + 9, Bounds.X + 15, Bounds.Y + 9);
        }
    }
}
