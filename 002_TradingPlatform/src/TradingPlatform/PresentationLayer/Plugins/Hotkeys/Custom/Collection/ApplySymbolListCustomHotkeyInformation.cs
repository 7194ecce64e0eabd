namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A hotkey that fills the active screen with the symbols of a symbol list.
    /// </summary>
    public class ApplySymbolListCustomHotkeyInformation : CustomHotkeyInformation
    {
        public ApplySymbolListCustomHotkeyInformation() : base(CustomHotkeysType.ApplySymbolList)
        {
        }

        /// <summary>
        /// Where the lists come from: the host that keeps the user's symbol lists sets it; while
        /// unset there are none to choose.
        /// </summary>
        public static Func<IEnumerable<SymbolList>> SymbolListsProvider { get; set; }

        public SymbolList SelectedSymbolList { get; set; }

        public override bool HasSettings => true;

        public override bool HasErrors => SelectedSymbolList == null;

        /// <summary>
        /// The symbol lists the user can pick, by name.
        /// </summary>
        public List<SymbolList> GetAvailableSymbolLists()
        {
            return (SymbolListsProvider?.Invoke() ?? Enumerable.Empty<SymbolList>())
                .Where(list => list != null)
                .OrderBy(list => list.Name)
                .ToList();
        }
    }
}
