namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Keys for extra drawing parameters; only the current drawing type exists.
    /// </summary>
    public enum ChartRendererDrawingAdvancedParamsEnum
    {
        CurrentDrawingType
    }
}
