/*
 * Command carrying a symbol and a plugin for outgoing symbol linking; it reports the
 * SymbolLinkingOut type.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSimbolLinkingOut : ApplicationCommand
    {
        public Symbol Symbol;
        public Plugin plugin;

        public override ApplicationCommandType CommandType => ApplicationCommandType.SymbolLinkingOut;
    }
}
