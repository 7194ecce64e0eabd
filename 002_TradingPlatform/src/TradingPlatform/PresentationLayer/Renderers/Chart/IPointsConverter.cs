/*
 * Converts data values to screen coordinates and back; GetScreenX takes either a time with
 * optional settings (null by default) or a bar index.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IPointsConverter
    {
        double GetDataX(double x);
        double GetDataY(double y);

        double GetScreenX(double timeX, PointConverterSettings settings = null);
        double GetScreenY(double priceY);
        double GetScreenYFast(double priceY, int bottom);
        double GetBarIndex(double timeX);
        double GetBarIndexByScreenX(double screenX);
        double GetScreenX(int barIndex);
    }
}
