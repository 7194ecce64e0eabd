/*
 * Scalper grid types: None, which is the zero default, or Horizontal.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{

    public enum GridType
    {
        None,
        Horizontal
    }
}
