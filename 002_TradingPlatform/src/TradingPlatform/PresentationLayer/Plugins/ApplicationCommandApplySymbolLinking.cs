/*
 * Command carrying a link state, a symbol and a plugin for applying symbol linking, all as public
 * fields.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandApplySymbolLinking : ApplicationCommand
    {
        public string LinkState;
        public Symbol Symbol;
        public Plugin plugin;

        public override ApplicationCommandType CommandType => ApplicationCommandType.ApplySymbolLinking;
    }
}
