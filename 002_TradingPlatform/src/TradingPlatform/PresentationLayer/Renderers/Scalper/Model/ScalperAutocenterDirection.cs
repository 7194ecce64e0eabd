/*
 * Scalper auto-center direction: none, up, or down, with None at zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    public enum ScalperAutocenterDirection
    {
        None,
        Up,
        Down
    }
}
