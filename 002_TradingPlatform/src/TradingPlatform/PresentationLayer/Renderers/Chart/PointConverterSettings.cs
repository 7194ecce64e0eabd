/*
 * Carries the showRightBorder flag, false by default; the converters here accept it but ignore it.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class PointConverterSettings
{
    public PointConverterSettings()
    {
    }

    public PointConverterSettings(bool showRightBorder)
    {
        this.showRightBorder = showRightBorder;
    }

    public bool showRightBorder = false;
}
