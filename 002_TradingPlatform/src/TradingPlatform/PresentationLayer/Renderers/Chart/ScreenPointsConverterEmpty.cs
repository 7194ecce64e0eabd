/*
 * Never converts: screenX and screenY stay unchanged, and Convert always returns false.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ScreenPointsConverterEmpty : IScreenPointsConverter
{
    public bool Convert(ChartWindow window, ref double screenX, ref double screenY)
    {
        return false;
    }
}
