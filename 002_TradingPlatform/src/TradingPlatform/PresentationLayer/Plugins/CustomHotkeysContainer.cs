namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
    using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
    /// <summary>
    /// The custom hotkeys of a plugin: which kinds it supports, the ones made so far (up to a limit),
    /// and events when one comes or goes.
    /// </summary>
    public class CustomHotkeysContainer
    {
        public const int MaxCount = 50;

        private readonly List<CustomHotkey> customHotkeys = new List<CustomHotkey>();

        public CustomHotkeysContainer(params CustomHotkeysType[] supportedCustomHotkeys)
        {
            SupportedCustomHotkeys = supportedCustomHotkeys;
        }

        public IReadOnlyList<CustomHotkeysType> SupportedCustomHotkeys { get; }

        public IReadOnlyList<CustomHotkey> CustomHotkeys => customHotkeys;

        public bool IsEmpty => customHotkeys.Count == 0;

        public bool IsFull => customHotkeys.Count >= MaxCount;

        public event Action<CustomHotkey> OnCustomHotkeyAdded;

        public event Action<CustomHotkey> OnCustomHotkeyRemoved;

        /// <summary>
        /// Makes a new hotkey of the given kind and adds it.
        /// </summary>
        public void 겅(CustomHotkeysType customHotkeysType)
        {
            var information = Create(customHotkeysType);
            if (information != null)
                겅(information);
        }

        /// <summary>
        /// Adds a hotkey made elsewhere (unless the container is full).
        /// </summary>
        public void 겅(CustomHotkeyInformation information)
        {
            if (information == null || IsFull)
                return;

            var customHotkey = new CustomHotkey(information);
            customHotkeys.Add(customHotkey);
            OnCustomHotkeyAdded?.Invoke(customHotkey);
        }

        /// <summary>
        /// Replaces the hotkeys by the given ones (as the settings view returns them).
        /// </summary>
        public void Populate(IEnumerable<CustomHotkey> hotkeys)
        {
            // Taken first: the settings may hand back this container's own list.
            var incoming = hotkeys?.ToList() ?? new List<CustomHotkey>();
            foreach (var old in customHotkeys.ToList())
            {
                customHotkeys.Remove(old);
                OnCustomHotkeyRemoved?.Invoke(old);
            }

            foreach (var hotkey in incoming)
                겅(hotkey.CustomHotkeyInfo);
        }

        private static CustomHotkeyInformation Create(CustomHotkeysType type)
        {
            switch (type)
            {
                case CustomHotkeysType.PlaceCustomOrder:
                    return new PlaceOrderCustomHotkeyInformation(type);
                case CustomHotkeysType.RunStrategy:
                    return new RunStrategyCustomHotkeyInformation();
                case CustomHotkeysType.OpenTemplate:
                    return new OpenTemplateCustomHotkeyInformation(type);
                case CustomHotkeysType.OpenPlugin:
                case CustomHotkeysType.OpenBuyOEPlugin:
                case CustomHotkeysType.OpenSellOEPlugin:
                    return new OpenPluginCustomHotkeyInformation(type);
                case CustomHotkeysType.ApplyDrawingTool:
                    return new ApplyDrawingToolCustomHotkeyInformation(type);
                case CustomHotkeysType.ChangeSymbol:
                    return new ChangeSymbolCustomHotkeyInformation();
                case CustomHotkeysType.AddIndicator:
                    return new AddIndicatorCustomHotkeyInformation();
                case CustomHotkeysType.ApplySymbolList:
                    return new ApplySymbolListCustomHotkeyInformation();
                case CustomHotkeysType.ApplyAggregation:
                    return new ApplyAggregationCustomHotkeyInformation();
                default:
                    return null;
            }
        }
    }
}
