/*
 * Value area profile positions for TPO: right front, right left, and left rear.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartVAProfilePosition
    {
        RightFront,
        RightLeft,
        LeftRear
    }
}
