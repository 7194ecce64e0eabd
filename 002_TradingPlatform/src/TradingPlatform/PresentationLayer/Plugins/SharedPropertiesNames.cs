/*
 * Keys for shared properties that hold the current symbol and the current account.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class SharedPropertiesNames
    {
        public const string SYMBOL = "CurrentSymbol";
        public const string ACCOUNT = "CurrentAccount";
    }
}
