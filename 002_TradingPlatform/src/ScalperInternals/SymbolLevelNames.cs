/*
 * Maps prices to user-given level names for one symbol, stored as groups. An outer key selects a
 * group, and a sorted inner list maps exact prices to names. SetName and the settings setter file
 * each name under its exact price as both keys. Regroup rebuilds the groups either by the data
 * model's custom tick size or back to one price per group, and TryGetName finds a group by its
 * key. Settings flattens all groups into indexed hidden items and reads them back ungrouped.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperInternals
{
    internal class SymbolLevelNames : ICustomizable, IDisposable
    {
        private Symbol symbol;
        /// <summary>
        /// The outer key is the group price and the inner key is the exact price; until a custom
        /// regroup, both are equal.
        /// </summary>
        private IDictionary<double, SortedList<double, string>> levelNames;

        public SymbolLevelNames()
        {
            levelNames = new Dictionary<double, SortedList<double, string>>();
        }

        

        
        public void Regroup(DOMDataModelBase dataModel)
        {
            // With a custom tick size, every exact price is rounded with
            // Symbol.RoundPriceToTickSize, and names whose prices round to the same value share
            // one group, sorted by exact price. For example, if 100.1 and 100.2 both round to
            // 100.0, group 100.0 holds both.
            if (dataModel.UseCustomTickSize)
            {
                var levelMapByRoundedPrice = new Dictionary<double, SortedList<double, string>>();
                foreach (var levelMap in levelNames.Values)
                {
                    foreach (var keyValuePair in levelMap)
                    {
                        var roundedPrice = dataModel.Symbol.RoundPriceToTickSize(keyValuePair.Key, dataModel.CustomTickSize);

                        if (!levelMapByRoundedPrice.ContainsKey(roundedPrice))
                        {
                            levelMapByRoundedPrice[roundedPrice] = new SortedList<double, string>();
                        }
                        levelMapByRoundedPrice[roundedPrice][keyValuePair.Key] = keyValuePair.Value;
                    }
                }
                        
                levelNames.Clear();
                levelNames = levelMapByRoundedPrice;
                return;
            }

            // Without a custom tick size, each exact price becomes its own group with a single
            // entry. A later entry with the same exact price replaces an earlier one.
            var normalLevelMapByRoundedPrice = new Dictionary<double, SortedList<double, string>>();
            foreach (var levelMap in levelNames.Values)
            {
                foreach (var keyValuePair in levelMap)
                {
                    normalLevelMapByRoundedPrice[keyValuePair.Key] = new SortedList<double, string> { [keyValuePair.Key] = keyValuePair.Value };
                }
            }
            levelNames.Clear();
            levelNames = normalLevelMapByRoundedPrice;
        }

        /// <summary>
        /// A null or empty name removes the entry at level from the group keyed by level and drops
        /// that group once it is empty. A level with no group is ignored.
        /// </summary>
        public void SetName(double level, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                if (levelNames.ContainsKey(level))
                {
                    levelNames[level].Remove(level);
                    if (levelNames[level].Count == 0)
                    {
                        levelNames.Remove(level);
                    }
                }
            }
            else
            {
                if (!levelNames.ContainsKey(level))
                    levelNames[level] = new SortedList<double, string>();
                // Setting a level that already has a name replaces that name.
                levelNames[level][level] = name;
            }
        }

        /// <summary>
        /// Returns true on an exact match inside the group keyed by level. Level must be the group
        /// key, so after a custom regroup the caller passes the rounded price.
        /// </summary>
        public bool TryGetName(double level, bool useApproximatePrice, out string name)
        {
            // Preset so that name holds this fixed text when no group exists for level.
            var unknown = "PlaceholderD";
            name = unknown;

            if (levelNames.TryGetValue(level, out var levelMap))
            {
                if (levelMap.TryGetValue(level, out name))
                    return true;
                // The approximate lookup falls back to the name at the lowest exact price in the
                // group. For example, group 100.0 holding 100.1 and 100.2 yields the name at
                // 100.1.
                if (useApproximatePrice && levelMap.Count > 0)
                {
                    name = levelMap.Values[0];
                    return true;
                }
            }

            return false;
        }

        internal void Clear()
        {
            foreach (var levelMap in levelNames.Values)
            {
                levelMap.Clear();
            }
            levelNames?.Clear();
        }

        #region Serialization
        public IList<SettingItem> Settings
        {
            get
            {
                var items = new List<SettingItem>
                {
                    new SettingItemSymbol("PlaceholderB", symbol)
                    {
                        VisibilityMode = VisibilityMode.Hidden
                    }
                };

                // The index runs across all groups, which keeps item names unique; the grouping
                // itself is not written out.
                int index = 0;
                foreach (var levelMap in levelNames.Values)
                {
                    foreach (var priceLevelName in levelMap)
                    {
                        var levelPriceGroupSettings =
                            new SettingItemGroup($"PlaceholderE{index++}",
                                new List<SettingItem>
                                {
                                    new SettingItemDouble("PlaceholderF", priceLevelName.Key)
                                    {
                                        VisibilityMode = VisibilityMode.Hidden
                                    },
                                    new SettingItemString("PlaceholderG", priceLevelName.Value)
                                    {
                                        VisibilityMode = VisibilityMode.Hidden
                                    }
                                });
                        levelPriceGroupSettings.VisibilityMode = VisibilityMode.Hidden;
                        items.Add(levelPriceGroupSettings);
                    }
                }

                return items;
            }
            set
            {
                foreach (var settingItem in value)
                {
                    // The symbol item is matched by exact name, but level items are matched by
                    // case-insensitive substring, so their index suffix does not matter.
                    if (settingItem.Name == "PlaceholderB")
                    {
                        symbol = ((SettingItemSymbol)settingItem).Value as Symbol;
                    }
                    else if (settingItem.Name.IndexOf("PlaceholderE", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        if (settingItem.Value is IList<SettingItem> items)
                        {
                            if (items.GetItemByName("PlaceholderF") is SettingItemDouble priceSetting)
                            {
                                if (items.GetItemByName("PlaceholderG") is SettingItemString nameSetting)
                                {
                                    // Loaded names use the exact price for both keys, the same
                                    // layout the non-custom branch of Regroup produces; custom
                                    // grouping returns only through Regroup. Names already present
                                    // are kept, and a name at the same price is overwritten.
                                    var price = (double)priceSetting.Value;
                                    if (!levelNames.ContainsKey(price))
                                        levelNames[price] = new SortedList<double, string>();
                                    levelNames[price][price] = nameSetting.Value.ToString();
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
            symbol = null;
        }
    }
}
