/*
 * A hotkey row that picks a template plugin through a drop-down instead of a native menu.
 * OnPopulate reloads availablePlugins from the hotkey information, keyed by Name, then fills the
 * drop-down with title and name pairs and preselects the stored plugin. When the drop-down value
 * changes, the name is looked up again in availablePlugins and the matching plugin is stored on
 * the hotkey information.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 겱
{
    internal class OpenTemplateCustomHotkeyController : 걤.CustomHotkeyItemViewController
    {
        private readonly OpenTemplateCustomHotkeyInformation openTemplateInformation;

        private readonly DropDownViewController templatesDropDown;

        /// <summary>
        /// This maps a drop-down value, which holds only the plugin name, back to the plugin
        /// object.
        /// </summary>
        private readonly IDictionary<string, IPluginInfoBase> availablePlugins;

        public OpenTemplateCustomHotkeyController(IHtmlBindable bindedObject, OpenTemplateCustomHotkeyInformation hotkeyInformation, string parentId = null)
            : base(bindedObject, hotkeyInformation, j.ll.걬겘(), parentId)
        {
            openTemplateInformation = hotkeyInformation;

            availablePlugins = new Dictionary<string, IPluginInfoBase>();

            templatesDropDown = new DropDownViewController(bindedObject, ElementId + j.ll.겺걞());
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            templatesDropDown.Initialize();

            BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겣());
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // With no hotkey information, the drop-down is neither filled nor populated.
            if (openTemplateInformation != null)
            {
                // The map is cleared on each pass so plugins no longer offered drop out; when
                // names repeat, the last plugin wins.
                availablePlugins.Clear();

                var plugins = openTemplateInformation.GetAvailablePlugins();

                foreach (var plugin in plugins)
                {
                    availablePlugins[plugin.Name] = plugin;
                }

                PopulateDropDown();
            }
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            templatesDropDown.ValueChanged += OnDropDownValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            templatesDropDown.ValueChanged -= OnDropDownValueChanged;
        }

        public override void Dispose()
        {
            // The drop-down belongs to this controller and is disposed after the base.
            base.Dispose();

            templatesDropDown.Dispose();
        }

        private void OnDropDownValueChanged(ViewController viewController)
        {
            // An unknown or missing name leaves the stored plugin unchanged, but the warning is
            // refreshed either way.
            if ((templatesDropDown.SelectedItem?.Value as string) is string name && availablePlugins.TryGetValue(name, out var plugin))
            {
                openTemplateInformation.SelectedPlugin = plugin;
            }

            UpdateWarning();
        }

        private void PopulateDropDown()
        {
            if (availablePlugins != null && availablePlugins.Count > 0)
            {
                // Each item shows LocalizedTitle and carries Name as its value, which
                // OnDropDownValueChanged uses as the lookup key.
                templatesDropDown.Items = availablePlugins.Values
                    .Select(plugin => new ComboItem(plugin.LocalizedTitle, plugin.Name))
                    .ToList();

                if (openTemplateInformation.SelectedPlugin != null)
                {
                    // Items are matched by name; if the stored plugin is no longer offered,
                    // FirstOrDefault yields null and nothing is selected.
                    templatesDropDown.SelectedItem = templatesDropDown.Items
                        .FirstOrDefault(plugin => plugin.Value.Equals(openTemplateInformation.SelectedPlugin.Name));
                }
            }

            // This runs even when the list is empty and no items were assigned.
            templatesDropDown.Populate();
        }
    }
}
