/*
 * A hotkey row that lets the user pick which plugin the hotkey opens. OnPopulate sorts the plugins
 * offered by the hotkey information into pluginsByGroup by group and name. A click on the combo
 * element turns that map into a native context menu with one submenu per group. A chosen entry
 * flows through SelectedPlugin, which updates the combo text, the local field and the hotkey
 * information together, then refreshes the warning.
 */
using System.Collections.Generic;
using System.Drawing;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 겱
{
    internal class OpenPluginCustomHotkeyController : 걤.CustomHotkeyItemViewController
    {
        /// <summary>
        /// The setter is private, so outside code sees the choice only through the getter or
        /// through the hotkey information.
        /// </summary>
        internal IPluginInfoBase SelectedPlugin
        {
            get
            {
                return selectedPlugin;
            }

            private set
            {
                // The text is set before the equality check, so repopulating with the same plugin
                // still shows its ShortName; null shows an empty string.
                BindedObject.UpdateHtml(comboElementId, HtmlAction.SetInnerHtml, value?.ShortName ?? string.Empty);

                // On the first populate the field is null, so a stored null selection returns here
                // without a warning refresh.
                if (selectedPlugin == value)
                {
                    return;
                }

                selectedPlugin = value;
                // The field and the hotkey information are kept in step; the field is what the
                // check above compares.
                openPluginInformation.SelectedPlugin = value;

                UpdateWarning();
            }
        }

        private IPluginInfoBase selectedPlugin;

        private readonly string comboElementId;

        private readonly OpenPluginCustomHotkeyInformation openPluginInformation;

        /// <summary>
        /// Maps group to name to plugin; it is filled in OnPopulate and read only when the menu is
        /// built.
        /// </summary>
        private readonly IDictionary<PluginGroup, IDictionary<string, IPluginInfoBase>> pluginsByGroup;

        public OpenPluginCustomHotkeyController(IHtmlBindable bindedObject, OpenPluginCustomHotkeyInformation hotkeyInformation, string parentId = null)
            : base(bindedObject, hotkeyInformation, j.ll.걬겘(), parentId)
        {
            openPluginInformation = hotkeyInformation;
            pluginsByGroup = new Dictionary<PluginGroup, IDictionary<string, IPluginInfoBase>>();

            comboElementId = ElementId + j.ll.걪겅();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겣());
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            var plugins = openPluginInformation.GetAvailablePlugins();

            // A null or empty list leaves the map as it was.
            if (plugins != null && plugins.Count > 0)
            {
                foreach (var plugin in plugins)
                {
                    // A group seen for the first time gets a new inner dictionary.
                    if (!pluginsByGroup.TryGetValue(plugin.Group, out var items))
                    {
                        pluginsByGroup[plugin.Group] = items = new Dictionary<string, IPluginInfoBase>();
                    }

                    // Entries are keyed by Name, so a later plugin with the same name in the same
                    // group replaces the earlier one; the map is never cleared, so repeated
                    // populates overwrite entries rather than add duplicates.
                    items[plugin.Name] = plugin;
                }
            }

            // Assigning through the property shows the stored selection in the combo.
            SelectedPlugin = openPluginInformation.SelectedPlugin;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            BindedObject.AddEventHandler(comboElementId, j.ll.걺걤(), OnComboClick, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            BindedObject.RemoveEventHandler(comboElementId, j.ll.걺걤(), OnComboClick);
        }

        private void OnComboClick(string elementId, object e)
        {
            var comboElementScreenRectangleValue = BindedObject.GetHtmlValue(comboElementId, HtmlGetValueAction.GetElementScreenRectangle);

            Rectangle comboElementScreenRectangle;

            // Without a rectangle there is no place for the menu, so the click does nothing.
            if (comboElementScreenRectangleValue.Result is Rectangle)
            {
                comboElementScreenRectangle = (Rectangle)comboElementScreenRectangleValue.Result;
            }
            else
            {
                return;
            }

            // The menu opens 5 pixels left of the combo, at its bottom edge.
            var contextMenu = new NativeContextMenu()
            {
                Items = new List<NativeMenuItem>(),
                Position = new Point(comboElementScreenRectangle.Location.X - 5, comboElementScreenRectangle.Bottom)
            };

            foreach (var pluginInfoItems in pluginsByGroup)
            {
                var subItems = new List<NativeMenuItem>();

                foreach (var pluginItems in pluginInfoItems.Value)
                {
                    subItems.Add(new NativeMenuItem()
                    {
                        Action = OnMenuItemClick,
                        Text = pluginItems.Value.LocalizedTitle,
                        Tag = pluginItems.Value
                    });
                }

                // Groups with no plugins are skipped.
                if (subItems.Count > 0)
                {
                    // The submenu text is the group's description, and its items show each
                    // plugin's LocalizedTitle.
                    contextMenu.Items.Add(new NativeMenuItem()
                    {
                        Items = subItems,
                        Text = pluginInfoItems.Key.GetDescription()
                    });
                }
            }

            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = j.ll.걥(),
                Parameters = new PluginParameters(j.ll.걉(), contextMenu)
                    .Add(j.ll.겵(), contextMenu.Position)
            });
        }

        private void OnMenuItemClick(NativeMenuItem menuItem)
        {
            // A Tag that is not an IPluginInfoBase becomes null and clears the selection.
            SelectedPlugin = menuItem.Tag as IPluginInfoBase;
        }
    }
}
