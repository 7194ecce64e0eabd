/*
 * Contract for a plugin that accepts a whole symbol list at once.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ISymbolListSupportedPlugin
    {
        void AddSymbolList(SymbolList symbolList);
    }
}
