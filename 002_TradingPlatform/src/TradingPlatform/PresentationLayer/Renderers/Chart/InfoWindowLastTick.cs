using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The info window docked at the bottom of the chart window: the same strip as at the top,
    /// drawn along the bottom edge.
    /// </summary>
    public class InfoWindowLastTick : InfoWindowLastPrice
    {
        protected override Rectangle Place(Rectangle client, Size size) =>
            new Rectangle(client.Left, client.Bottom - size.Height, System.Math.Min(size.Width, client.Width), size.Height);
    }
}
