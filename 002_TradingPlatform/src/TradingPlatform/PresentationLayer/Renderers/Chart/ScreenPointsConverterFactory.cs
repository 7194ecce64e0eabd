namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// This class allows to create default <see cref="TradingPlatform.PresentationLayer.Renderers.Chart.IScreenPointsConverter"/>
/// interface realization based on the snap flag
/// </summary>
public class ScreenPointsConverterFactory
{
    /// <summary>
    /// Gets the screen points converter.
    /// </summary>
    /// <param name="useSnap">if set to <c>true</c> [use snap].</param>
    /// <returns></returns>
    public static IScreenPointsConverter GetScreenPointsConverter(bool useSnap)
    {
        // Without snapping, the empty converter is returned instead.
        if (useSnap)
        {
            return new ScreenPointsConverterSnap();
        }

        return new ScreenPointsConverterEmpty();
    }
}
