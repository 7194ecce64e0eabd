/*
 * Keeps one SymbolLevelNames per Symbol and saves the whole map as nested, hidden setting groups.
 * The Settings getter wraps each entry in an indexed group that holds the symbol and that entry's
 * own Settings list. The setter walks such groups back, finds the symbol and the inner list, and
 * gives the list to the existing entry or to a new one. Dispose disposes every entry before
 * emptying the map.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace ScalperInternals
{
    internal class LevelNamesCache : ICustomizable, IDisposable
    {
        /// <summary>
        /// Keyed by symbol; each value holds the named price levels of that symbol.
        /// </summary>
        private IDictionary<Symbol, SymbolLevelNames> cacheBySymbol;

        public IDictionary<Symbol, SymbolLevelNames> CacheBySymbol
        {
            get { return cacheBySymbol; }
            private set { cacheBySymbol = value; }
        }

        public LevelNamesCache()
        {
            CacheBySymbol = new Dictionary<Symbol, SymbolLevelNames>();
        }

        #region Serialization
        public IList<SettingItem> Settings
        {
            get
            {
                var items = new List<SettingItem>();

                // The running index keeps group names unique, so with two symbols the names end in
                // 0 and 1, in dictionary enumeration order.
                int index = 0;
                foreach (var keyValue in CacheBySymbol)
                {
                    var symbolLevel =
                        new SettingItemGroup($"PlaceholderA{index++}",
                            new List<SettingItem>
                            {
                                new SettingItemSymbol("PlaceholderB", keyValue.Key)
                                {
                                    VisibilityMode = VisibilityMode.Hidden
                                },
                                new SettingItemGroup("PlaceholderC",
                                    keyValue.Value.Settings)
                                {
                                    VisibilityMode = VisibilityMode.Hidden
                                }
                            });
                    symbolLevel.VisibilityMode = VisibilityMode.Hidden;
                    items.Add(symbolLevel);
                }

                return items;
            }
            set
            {
                foreach (var settingItem in value)
                {
                    // Groups are recognised by a case-insensitive substring match on the name
                    // prefix, so the numeric suffix does not matter and items without the prefix
                    // are skipped.
                    if (settingItem.Name.IndexOf("PlaceholderA", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        if (settingItem.Value is IList<SettingItem> items)
                        {
                            // Every nested check must pass. A group that lacks the symbol item,
                            // the inner list or a Symbol value is dropped without notice.
                            if (items.GetItemByName("PlaceholderB") is SettingItemSymbol symbolSetting)
                            {
                                if (items.GetItemByName("PlaceholderC").Value is IList<SettingItem> domLevelsSettings)
                                {
                                    if (symbolSetting.Value is Symbol symbol)
                                    {
                                        if (CacheBySymbol.TryGetValue(symbol, out var xMap))
                                        {
                                            // The inner setter adds to the names an entry already
                                            // holds and never clears them. Names loaded earlier
                                            // for the same symbol stay, and a name at an equal
                                            // price is overwritten.
                                            xMap.Settings = domLevelsSettings;
                                        }
                                        else
                                        {
                                            var map = new SymbolLevelNames() { Settings = domLevelsSettings };
                                            CacheBySymbol[symbol] = map;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
        #endregion Serialization

        public void Dispose()
        {
            foreach (var map in CacheBySymbol.Values)
            {
                // An entry's Dispose only drops its symbol reference. The map is then emptied so
                // no disposed entry stays reachable through it.
                map.Dispose();
            }
            CacheBySymbol.Clear();
        }
    }
}
