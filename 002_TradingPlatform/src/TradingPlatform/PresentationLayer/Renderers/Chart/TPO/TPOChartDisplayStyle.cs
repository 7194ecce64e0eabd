/*
 * TPO display styles: Letters, which is the zero default, or Boxes.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartDisplayStyle
    {
        Letters,
        Boxes
    }
}
