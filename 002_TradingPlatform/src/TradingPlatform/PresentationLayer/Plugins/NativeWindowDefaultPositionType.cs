/*
 * Initial window placement modes; the explicit values are not in declaration order, with
 * CenterScreen being 2.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum NativeWindowDefaultPositionType
    {
        Manual = 0,
        ManualWithCorrectingScreenBorders = 1,
        Manual_CenterByPoint = 3,
        ManualWithCorrectingScreenBorders_CenterByPoint = 4,
        CenterScreen = 2,
        CenterScreenByCurrentMousePosition = 5,
    }
}
