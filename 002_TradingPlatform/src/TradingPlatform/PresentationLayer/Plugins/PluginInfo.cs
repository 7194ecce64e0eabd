/*
 * Describes plugins to the host and gives reflection-based access to their members. PluginInfo
 * holds a plugin type's identity, display and window data, and PropertyInfo handles for its
 * settings, hotkeys, custom hotkey container and symbol cache. On first use it builds a
 * SharedMembersContainer, which indexes members tagged with SharedMemberAttribute so callers can
 * read, write or invoke them by string key. PluginSettings wraps a Plugin as a customizable
 * object. Reading its Settings adds general and hotkey groups drawn from those properties; writing
 * Settings strips those groups out, pushes their values back into the plugin's properties, and
 * hands the rest to the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.BusinessLayer;
using System.Reflection;

namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Indexes the members of a type and its base types that carry SharedMemberAttribute, so a caller
/// holding an instance can get, set or invoke them by a string key instead of a compiled name.
/// </summary>
public class SharedMembersContainer
{
    /// <summary>
    /// Property keys and method keys live in separate maps, so one key may name both a property and
    /// a method.
    /// </summary>
    private readonly Dictionary<string, PropertyInfo> propertyInfos;
    private readonly Dictionary<string, MethodInfo> methodInfos;

    public SharedMembersContainer(Type type)
    {
        propertyInfos = new Dictionary<string, PropertyInfo>();
        methodInfos = new Dictionary<string, MethodInfo>();

        try
        {
            // Derived types are visited first and an existing key is skipped, so a derived member
            // wins over a base member with the same key. Example: if Derived and Base both mark
            // Price, the map keeps Derived's property. Private members of base types are found
            // only because each step reflects on that type directly. A null type skips the loop
            // and leaves both maps empty.
            while (type != null)
            {
                foreach (var propertyInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attribute = propertyInfo.GetCustomAttribute<SharedMemberAttribute>();
                    if (attribute != null)
                    {
                        // An attribute without a key falls back to the member name, so a bare
                        // [SharedMember] on Price registers under "Price".
                        string key = attribute.Key ?? propertyInfo.Name;
                        if (!propertyInfos.ContainsKey(key))
                            propertyInfos.Add(key, propertyInfo);
                    }
                }


                foreach (var methodInfo in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attribute = methodInfo.GetCustomAttribute<SharedMemberAttribute>();
                    if (attribute != null)
                    {
                        string key = attribute.Key ?? methodInfo.Name;
                        // Overloads marked without a key share the method name, so only the first
                        // one that reflection returns is kept.
                        if (!methodInfos.ContainsKey(key))
                            methodInfos.Add(key, methodInfo);
                    }
                }

                type = type.BaseType;
            }
        }
        catch (Exception ex)
        {
            // An exception ends the walk but keeps whatever was registered before it, and the
            // container stays usable.
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// Returns null when the key is unknown (the lookup throws and is logged), when the property
    /// has no getter, or when the getter throws.
    /// </summary>
    public object? GetPropertyValue(object owner, string propertyKey)
    {
        object? value = null;

        try
        {
            var propInfo = propertyInfos[propertyKey];

            if (propInfo.CanRead)
                value = propInfo.GetValue(owner);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

        return value;
    }

    public void SetPropertyValue(object owner, string propertyKey, object? value)
    {
        try
        {
            // A null or empty key returns quietly. An unknown key throws inside the try and is
            // only logged, so the write is dropped.
            if (string.IsNullOrEmpty(propertyKey))
                return;

            var propInfo = propertyInfos[propertyKey];

            // Read-only properties are skipped without a log entry.
            if (propInfo.CanWrite)
                propInfo.SetValue(owner, value);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }
    }

    /// <summary>
    /// args go to MethodInfo.Invoke as they are, so their count and types must match the method's
    /// parameters. A mismatch, an unknown key or an exception inside the method is logged and null
    /// is returned, as it is for void methods.
    /// </summary>
    public object? InvokeMethod(object owner, string methodKey, params object?[] args)
    {
        object? result = null;

        try
        {
            var methodInfo = methodInfos[methodKey];

            result = methodInfo.Invoke(owner, args);
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

        return result;
    }
}

/// <summary>
/// Plugin settings management
/// </summary>
/// <param name="Plugin">Custom plugin</param>
internal class PluginSettings(Plugin Plugin) : ICustomizable, ICustomizableVisualGroups
{
    /// <summary>
    /// Plugin settings and other objects to save additional references to them - property info
    /// </summary>
    private readonly System.Reflection.PropertyInfo generalSettingsPropertyInfo = Plugin.PluginInfo.GeneralSettingsProperty;
    /// <summary>
    /// Captured from PluginInfo when this wrapper is built; the nullable ones are null when the
    /// plugin exposes no such member.
    /// </summary>
    private readonly System.Reflection.PropertyInfo? hotkeysPropertyInfo = Plugin.PluginInfo.HotkeysProperty;
    private readonly System.Reflection.PropertyInfo? hotkeyContainerPropertyInfo = Plugin.PluginInfo.CustomHotkeyContainerProperty;
    private readonly System.Reflection.PropertyInfo? tableSettingsForSymbolCachePropertyInfo = Plugin.PluginInfo.SettingsForSymbolCacheProperty;

    /// <summary>
    /// Plugin settings
    /// </summary>
    public IList<SettingItem> Settings
    {
        get
        {
            // The groups below are appended to the list the plugin returns, so the caller sees the
            // plugin's own items, then the general group, then the hotkeys group.
            IList<SettingItem> settings = Plugin.Settings;

            // merge with predefined settings
            if (generalSettingsPropertyInfo != null)
            {
                var predefinedSettings = generalSettingsPropertyInfo.GetValue(Plugin, null) as IList<SettingItem>;
                // If the property's value is not an IList<SettingItem>, the as cast gives the
                // group a null value.
                settings.Add(new SettingItemGroup(ToolsStrings.GeneralSettingsGroup, predefinedSettings));
            }

            // merge with hotkeys
            if (hotkeysPropertyInfo != null)
            {
                var visualGroup = new SettingItemVisualGroup(loc._(ToolsStrings.HotkeysSettingsGroup), 1000);

                var hotkeys = hotkeysPropertyInfo.GetValue(Plugin, null) as List<Hotkeys.Hotkey>;
                // GetValue(null) reads the container as a static property; a missing property or a
                // value of another type gives null, which the list item receives as it is.
                var ch_container = hotkeyContainerPropertyInfo?.GetValue(null) as CustomHotkeysContainer;
                // Only each hotkey's Information goes into the list item; the setter later passes
                // the edited information back to the same hotkey list.
                settings.Add(new SettingItemGroup(ToolsStrings.HotkeysSettingsGroup,
                    [new SettingItemHotkeyList(ToolsStrings.HotkeysList, [.. hotkeys.Select(x => x.Information)], ch_container) { VisualGroup = visualGroup }]));
            }

            return settings;
        }
        set
        {
            // A null assignment leaves the plugin's settings untouched.
            if (value == null)
                return;

            // Each merged group is handled in its own try block, so a failure in one still lets
            // the other apply and lets Plugin.Settings be assigned.
            try
            {
                // find and update predefined settings
                if (value.GetItemByName(ToolsStrings.GeneralSettingsGroup) is SettingItemGroup predefinedSettings)
                {
                    // The group is taken out of value before value reaches Plugin.Settings, so the
                    // plugin receives only its own items.
                    value.Remove(predefinedSettings);

                    if (generalSettingsPropertyInfo != null)
                        generalSettingsPropertyInfo.SetValue(Plugin, predefinedSettings.Value);
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            try
            {
                // find and update hotkeys
                if (value.GetItemByName(ToolsStrings.HotkeysSettingsGroup) is SettingItemGroup hotkeysSection)
                {
                    value.Remove(hotkeysSection);

                    // The group is expected to hold the single SettingItemHotkeyList built by the
                    // getter, so only the first item is read; an empty group leaves the hotkeys
                    // unchanged.
                    var c = hotkeysSection.Value as List<SettingItem>;
                    if (c.Count > 0)
                    {
                        // get hotkeys info
                        if (c[0].Value is List<HotkeyInformation> information && hotkeysPropertyInfo.GetValue(Plugin) is List<Hotkeys.Hotkey> hotkeys)
                            hotkeys.UpdateHotkeys(information);

                        // Custom hotkeys are copied only when the edited item carries a container
                        // and the plugin's property also yields one.
                        if (c[0] is SettingItemHotkeyList settings && settings.CustomHotkeysContainer != null)
                        {
                            var container = hotkeyContainerPropertyInfo?.GetValue(Plugin) as CustomHotkeysContainer;
                            if (container != null)
                            {
                                container.Populate(settings.CustomHotkeysContainer.CustomHotkeys);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
            }

            // Runs even if either block above logged an exception.
            Plugin.Settings = value;
        }
    }

    /// <summary>
    /// Collect information about visual groups
    /// </summary>
    /// <param name="settings"></param>
    public void ProcessSettingsVisualGroups(IList<SettingItem> settings)
    {
        // Visual grouping is left to the plugin itself.
        Plugin?.ProcessSettingsVisualGroups(settings);
    }
}

/// <summary>
/// What the host knows of one plugin: its names and group, where its page and resources are, how
/// its window opens, and the members (settings, hotkeys, shared members, events) that it offers.
/// </summary>
public class PluginInfo : IPluginInfoBase
{
    /// <summary>
    /// Built on the first read of SharedMembers and reused for the life of this PluginInfo.
    /// </summary>
    private SharedMembersContainer sharedMembers;

    /// <summary>
    /// Name defaults to the full type name and Title to the short name; a null type leaves both
    /// null.
    /// </summary>
    public PluginInfo(Type pluginType)
    {
        PluginType = pluginType;
        Name = pluginType?.FullName;
        Title = pluginType?.Name;
    }

    /// <summary>
    /// The class that implements the plugin.
    /// </summary>
    public Type PluginType { get; }

    public string Name { get; set; }

    public PluginGroup Group { get; set; }

    public string ShortName { get; set; }

    public string Title { get; set; }

    public bool IsFavorite { get; set; }

    public int SortIndex { get; set; }

    /// <summary>
    /// Recomputed on every read, with FolderName passed to loc._ as its second argument.
    /// </summary>
    public string LocalizedTitle => loc._(Title, FolderName);

    public Dictionary<string, object>? CustomProperties { get; set; }

    public string FolderName { get; set; }

    public string IconName { get; set; }

    public string HelpURL { get; set; }

    public string TemplateName { get; set; }

    public string TemplatePath { get; set; }

    public bool AllowSettings { get; set; } = true;

    public NativeWindowParameters WindowParameters { get; set; } = new NativeWindowParameters();

    /// <summary>
    /// Names of the events that the plugin handles; null when it handles none.
    /// </summary>
    public string[] SupportedEvents { get; set; }

    /// <summary>
    /// Reflection over the plugin type runs once, on first access; a null PluginType gives an empty
    /// container.
    /// </summary>
    public SharedMembersContainer SharedMembers => sharedMembers ??= new SharedMembersContainer(PluginType);

    /// <summary>
    /// The plugin's properties that its settings view merges: predefined settings, hotkeys (a
    /// List of Hotkey), the static custom hotkeys container, and the per-symbol settings cache.
    /// </summary>
    public PropertyInfo GeneralSettingsProperty { get; set; }

    public PropertyInfo? HotkeysProperty { get; set; }

    public PropertyInfo? CustomHotkeyContainerProperty { get; set; }

    public PropertyInfo? SettingsForSymbolCacheProperty { get; set; }

    /// <summary>
    /// A new wrapper is built on each read. It holds only the hotkeys PropertyInfo, so the plugin
    /// instance is passed with each call.
    /// </summary>
    public PluginHotkeys Hotkeys => new PluginHotkeys(HotkeysProperty);

    /// <summary>
    /// Orders by SortIndex, then by localized title in the current culture; a null other sorts
    /// before this one. Example: SortIndex 1 against 2 gives a negative result, and with equal
    /// indexes "Alpha" comes before "Beta".
    /// </summary>
    public int CompareTo(IPluginInfoBase other)
    {
        if (other == null)
            return 1;

        int result = SortIndex.CompareTo(other.SortIndex);
        return result != 0 ? result : string.Compare(LocalizedTitle, other.LocalizedTitle, StringComparison.CurrentCulture);
    }

    /// <summary>
    /// The hotkeys of a plugin instance, read through the plugin's hotkeys property.
    /// </summary>
    public sealed class PluginHotkeys
    {
        private readonly PropertyInfo property;

        internal PluginHotkeys(PropertyInfo property)
        {
            this.property = property;
        }

        /// <summary>
        /// Reads the hotkey list from the given instance on each call and leaves matching and
        /// running to the list's TryExecuteHotkey extension. A missing property, or a value of
        /// another type, passes null to it.
        /// </summary>
        public bool TryExecuteHotkey(object plugin, NativeKeyEventArgs args)
        {
            var hotkeys = property?.GetValue(plugin, null) as List<Hotkey>;
            return hotkeys.TryExecuteHotkey(plugin, args);
        }
    }
}
