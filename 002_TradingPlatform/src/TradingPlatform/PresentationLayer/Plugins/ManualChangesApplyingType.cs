/*
 * Says whether manual changes apply Immediately, the zero default, or Deferred.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum ManualChangesApplyingType
    {
        Immediately,
        Deferred,
    }
}
