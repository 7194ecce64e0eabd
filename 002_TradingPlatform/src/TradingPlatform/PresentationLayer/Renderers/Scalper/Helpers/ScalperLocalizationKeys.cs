/*
 * When an instance is created, it calls loc.key on seven strings taken from ll and stores each
 * result in its own private field.
 */
using TradingPlatform.BusinessLayer;
using  j;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers
{
  internal class ScalperLocalizationKeys
  {
    private string key1 = loc.key(ll.걛());
    private string key2 = loc.key(ll.걅());
    private string key3 = loc.key(ll.겑());
    private string key4 = loc.key(ll.갿());
    private string key5 = loc.key(ll.걐());
    private string key6 = loc.key(ll.겟());
    private string key7 = loc.key(ll.겼());
  }
}
