namespace TradingPlatform.PresentationLayer.Renderers.Internals
{
    using System.Drawing;
    /// <summary>
    /// A mark already drawn on a bar, so the next mark of that bar goes beside it.
    /// </summary>
    public class BarMarkInfo
    {
        public int BarIndex;
        public Rectangle Rectangle;
    }
}
