/*
 * Content alignment values, each a single bit; the nine alignments skip 8 and 128, and NotSet is
 * 0.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public enum DataGridViewContentAlignment
    {
        NotSet = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 4,
        MiddleLeft = 16,
        MiddleCenter = 32,
        MiddleRight = 64,
        BottomLeft = 256,
        BottomCenter = 512,
        BottomRight = 1024,
    }
}
