/*
 * Returns a value and its formatted text by key; formatting can be skipped.
 */
namespace TradingPlatform.PresentationLayer.Plugins.VerticalTable
{
    public interface ITableItemDataProvider
    {
        (object value, string formatedValue) GetValue(string key, bool RequireFormattedValue = true);
    }
}
