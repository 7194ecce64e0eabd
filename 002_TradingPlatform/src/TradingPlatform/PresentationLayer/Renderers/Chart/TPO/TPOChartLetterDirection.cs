/*
 * TPO letter directions: up, down, or none, with None last.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartLetterDirection
    {
        Up,
        Down,
        None,
    }
}
