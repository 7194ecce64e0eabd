/*
 * Date separator intervals from day to year, with None as zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DateSeparatorType
    {
        None,
        Day,
        Week,
        Month,
        Year
    }
}
