/*
 * Scrollable chart contract: the main window, the windows container, bar counts to the left and
 * right, zooming to a rectangle from a start point, and CheckAndSeti1.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;

    public interface IScrollableChart
    {
        bool CheckAndSeti1(double newI1);
        ChartWindow MainWindow { get; }

        int BarsToRight { get; }
        int BarsToLeft { get; }
        void ZoomToRectangle(Rectangle rect, Point startPoint);
        ChartWindowsContainerBase WindowsContainer { get; }
    }
}
