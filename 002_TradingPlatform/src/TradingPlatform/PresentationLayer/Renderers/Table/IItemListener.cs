/*
 * Listener that receives a table item through updateItem.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public interface IItemListener
    {
        void updateItem(TableItem item);
    }
}
