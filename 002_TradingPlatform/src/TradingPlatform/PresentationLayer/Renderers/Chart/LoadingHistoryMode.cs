/*
 * History loading modes: Finish, which is the zero default, or Partial.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum LoadingHistoryMode
    {
        Finish,
        Partial
    }
}
