/*
 * Maps a point given as x and y to screen coordinates.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IPointToScreen
    {
        Point PointToScreen(int x, int y);
    }
}
