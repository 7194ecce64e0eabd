using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides mechanism for selecting renderer
    /// </summary>
    public interface ISelectableRenderer
    {
        /// <summary>
        /// Get or set if renderer is selected
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Width of renderer's
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Style of renderer's drawing
        /// </summary>
        int Style { get; set; }

        /// <summary>
        /// Color of renderer's drawing
        /// </summary>
        Color Color { get; set; }

        /// <summary>
        /// Unique id of renderer
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Get if renderer could be removed
        /// </summary>
        bool IsRemovable { get; set; }
    }
}
