// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Reading lists of settings by name, and by path through their groups (a group's value is the
    /// list of settings under it).
    /// </summary>
    public static class SettingItemExtensions
    {
        /// <summary>
        /// The first setting of the list with that name, or null.
        /// </summary>
        public static SettingItem GetItemByName(this IEnumerable<SettingItem> settings, string name) =>
            settings?.FirstOrDefault(i => i != null && i.Name == name);

        public static bool TryGetItemByName(this IEnumerable<SettingItem> settings, string name, out SettingItem item)
        {
            item = settings.GetItemByName(name);
            return item != null;
        }

        /// <summary>
        /// Whether a setting of that name holds a T; value gets it.
        /// </summary>
        public static bool TryGetValue<T>(this IEnumerable<SettingItem> settings, string name, out T value)
        {
            if (settings.GetItemByName(name)?.Value is T found)
            {
                value = found;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// The value of the setting of that name as a T, or defaultValue when there is none.
        /// </summary>
        public static T GetValueOrDefault<T>(this IEnumerable<SettingItem> settings, T defaultValue, string name)
        {
            var item = settings.GetItemByName(name);
            return item == null || item.Value == null ? defaultValue : item.GetValue<T>();
        }

        /// <summary>
        /// The setting at the end of path: each name but the last names a group, found in the list
        /// the one before it opens.
        /// </summary>
        public static SettingItem GetItemByPath(this IEnumerable<SettingItem> settings, params string[] path)
        {
            SettingItem item = null;
            foreach (var name in path)
            {
                item = settings.GetItemByName(name);
                settings = item?.Value as IEnumerable<SettingItem>;
                if (item == null)
                    return null;
            }
            return item;
        }

        /// <summary>
        /// The settings inside the group at path (none when there is no such group).
        /// </summary>
        public static IEnumerable<SettingItem> GetItemsByPath(this IEnumerable<SettingItem> settings, params string[] path) =>
            settings.GetItemByPath(path)?.Value as IEnumerable<SettingItem> ?? Enumerable.Empty<SettingItem>();

        /// <summary>
        /// Shows the settings inside the group at path under group.
        /// </summary>
        public static void ApplyVisualGroup(this IEnumerable<SettingItem> settings, ISettingsGroup group, params string[] path)
        {
            foreach (var item in settings.GetItemsByPath(path))
                item.VisualGroup = group;
        }

        /// <summary>
        /// Every setting of the list and, depth first, of the groups in it.
        /// </summary>
        public static IEnumerable<SettingItem> ExpandGroups(this IEnumerable<SettingItem> settings)
        {
            foreach (var item in settings ?? Enumerable.Empty<SettingItem>())
            {
                if (item == null)
                    continue;
                yield return item;
                if (item.Value is IEnumerable<SettingItem> children)
                {
                    foreach (var child in children.ExpandGroups())
                        yield return child;
                }
            }
        }

        /// <summary>
        /// Gives the setting of that name (in the list or its groups) the value.
        /// </summary>
        public static void UpdateItemValue(this IEnumerable<SettingItem> settings, string name, object value)
        {
            var item = settings.ExpandGroups().FirstOrDefault(i => i.Name == name);
            if (item != null)
                item.Value = value;
        }

        public static void AddRange(this IList<SettingItem> settings, IEnumerable<SettingItem> items)
        {
            foreach (var item in items ?? Enumerable.Empty<SettingItem>())
                settings.Add(item);
        }
    }
}
