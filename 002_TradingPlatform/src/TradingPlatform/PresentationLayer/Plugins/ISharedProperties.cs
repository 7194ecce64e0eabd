/*
 * Lets other code read and write named properties and invoke a named method with arguments.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISharedProperties
    {
        object GetSharedPropertyValue(string propertyNameName);

        void SetSharedPropertyValue(string propertyName, object value);

        object InvokeMethod(string methodName, params object[] args);
    }
}
