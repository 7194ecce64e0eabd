/*
 * Symbol linking contract: flags for incoming linked changes and for permission, an outgoing
 * symbol call, a color string and a change event.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ILinking
    {
        bool ChangingSymbolFromLinkingIn { get; set; }

        bool AllowSymbolLinking { get; set; }

        void SymbolLinking_Out(Symbol symbol);

        string SymbolLinkColor { get; set; }

        event Action<ILinking> SymbolLinkChanged;
    }
}
