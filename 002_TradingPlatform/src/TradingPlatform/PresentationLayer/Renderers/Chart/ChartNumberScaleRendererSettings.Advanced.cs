/*
 * Adds nothing to the number scale settings; it only provides a separate type for them.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberScaleRendererAdvancedSettings : ChartNumberScaleRendererSettings
{
    public ChartNumberScaleRendererAdvancedSettings()
    {
    }
}
