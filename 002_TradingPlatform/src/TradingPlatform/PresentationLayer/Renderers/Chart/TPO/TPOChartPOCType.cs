/*
 * POC display types for TPO charts: None, Final, or Migrating.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartPOCType
    {
        None,
        Final,
        Migrating
    }
}
