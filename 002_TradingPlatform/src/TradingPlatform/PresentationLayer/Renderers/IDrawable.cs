/*
 * Drawable contract with a flag to suspend drawing and a call to redraw the buffer.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    public interface IDrawable
    {
        bool SuspendDrawing { get; set; }

        void RedrawBuffer();
    }
}
