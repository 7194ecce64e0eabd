/*
 * Bases for relative calculations: screen, data or day start, a custom value, or a custom date.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum RelativeCalculationType
    {
        BeginOfTheScreen,
        BeginOfTheData,
        BeginOfTheDay,
        CustomValue,
        CustomDate
    }
}
