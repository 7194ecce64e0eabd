/*
 * Keys for advanced drawing parameters; the only member is CurrentDrawingType.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum ChartRendererDrawingAdvancedParamsEnum
    {
        CurrentDrawingType
    }
}
