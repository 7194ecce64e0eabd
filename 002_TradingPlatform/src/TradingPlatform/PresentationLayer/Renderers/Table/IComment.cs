/*
 * Gives an object a readable and writable Comment string.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public interface IComment
    {
        string Comment { get; set; }
    }
}
