/*
 * Contract for stepping to the next or the previous page.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISupportPaging
    {
        void MoveNext();

        void MovePrevious();
    }
}
