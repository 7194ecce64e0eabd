namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Drawing;
    /// <summary>
    /// Something on the screen with bounds.
    /// </summary>
    public interface IBound
    {
        Rectangle Bounds { get; }

        Size Size { get; set; }
    }
}
