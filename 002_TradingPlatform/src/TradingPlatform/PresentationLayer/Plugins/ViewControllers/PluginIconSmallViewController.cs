/*
 * Renders one plugin as a clickable icon with a context menu. Populate writes the short name and
 * the plugin's group class. A click sends an open-plugin command and, in its callback, hands the
 * selected symbol to the created plugin. A right click builds a native menu of favorite,
 * caller-supplied, remove and rename entries and sends it as a "Context Menu" plugin command.
 * Owners learn about changes through UpdateFavoritePlugins, OnRemoveRequested and PluginClick, and
 * can add menu entries through GetExternalMenuItems.
 */
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class PluginIconSmallViewController : TemplateViewController
    {
        private const string PLUGIN_ID = "short_name";

        private readonly IPluginInfoBase pluginInfo;

        /// <summary>
        /// Optional symbol given to a plugin opened from this icon when that plugin implements
        /// ICurrentSymbol; it stays null with the shorter constructors.
        /// </summary>
        private Symbol selectedSymbol;

        public IPluginInfoBase PluginInfo => pluginInfo;
        private Symbol SelectedSymbol { get => selectedSymbol; set => selectedSymbol = value; }

        public event Action OnRemoveRequested;
        public event EventHandler PluginClick;
        public event Action UpdateFavoritePlugins;
        /// <summary>
        /// Called with this icon each time the context menu opens; a null result adds no entries.
        /// </summary>
        public Func<PluginIconSmallViewController, List<NativeMenuItem>> GetExternalMenuItems;

        public PluginIconSmallViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo, string templateName, string parentId, Symbol selectedSymbol)
            : this(bindedObject, pluginInfo, templateName, parentId)
        {
            SelectedSymbol = selectedSymbol;
        }

        /// <summary>
        /// Uses the "icon-plugin-small" template with no parent id.
        /// </summary>
        public PluginIconSmallViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo) : this(bindedObject, pluginInfo, "icon-plugin-small", null)
        {
        }

        protected PluginIconSmallViewController(IHtmlBindable bindedObject, IPluginInfoBase pluginInfo, string templateName, string parentId = null) : base(bindedObject, templateName, parentId)
        {
            this.pluginInfo = pluginInfo;
        }

        public void RaiseUpdateFavoritePlugins()
        {
            UpdateFavoritePlugins?.Invoke();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            base.BindedObject.UpdateHtml(ElementId + PLUGIN_ID, HtmlAction.SetInnerHtml, pluginInfo.ShortName);

            // Removes the Templates group class before adding the plugin's own group, so an icon
            // for another group does not keep it. For a plugin whose group is Templates, the class
            // is removed and then added back.
            base.BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveClass, PluginGroup.Templates.ToString());
            base.BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, pluginInfo.Group.ToString());
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            base.BindedObject.AddEventHandler(ElementId, HtmlEvent.OnClick, OpenPlugin);
            base.BindedObject.AddEventHandler(ElementId, HtmlEvent.OnContextMenu, OpenContextMenu);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            base.BindedObject.RemoveEventHandler(ElementId, HtmlEvent.OnClick, OpenPlugin);
            base.BindedObject.RemoveEventHandler(ElementId, HtmlEvent.OnContextMenu, OpenContextMenu);
        }

        protected override void UpdateVisibility()
        {
            base.BindedObject.UpdateHtml(ElementId, Visible ? HtmlAction.Show : HtmlAction.Hide, string.Empty);
        }

        public override void Localize()
        {
            base.Localize();
            
            base.BindedObject.UpdateHtml(ElementId, HtmlAction.SetTooltip, PluginInfo.LocalizedTitle);
        }

        private void OpenContextMenu(string sender, object _)
        {
            // The text follows the current flag: a favorite plugin offers removal from favorites,
            // any other plugin offers adding.
            string favoriteText = PluginInfo.IsFavorite ? "ContextMenu_RemoveFromFavorites".ToLocalization() : "ContextMenu_AddToFavorites".ToLocalization();

            var menu = new NativeContextMenu()
            {
                MenuType = ContextMenuType.Text,

                Items = new List<NativeMenuItem>
                {
                    new NativeMenuItem
                    {
                        Text = favoriteText,
                        Action = FavoriteHandler
                    }
                }
            };

            // Entry order is fixed: the favorite toggle first, then the caller's entries, then
            // Remove and Rename when the plugin info implements the matching interface.
            var itemsFromCaller = GetExternalMenuItems?.Invoke(this);

            if (itemsFromCaller != null)
            {
                menu.Items.AddRange(itemsFromCaller);
            }

            if (PluginInfo is IPluginInfoBaseRemovable)
            {
                string removeText = "ContextMenu_Remove".ToLocalization();

                menu.Items.Add(new NativeMenuItem()
                {
                    Text = removeText,
                    Action = RemoveHandler
                });
            }

            if (PluginInfo is IPluginInfoBaseRenamable)
            {
                string renameText = "ContextMenu_Rename".ToLocalization();

                menu.Items.Add(new NativeMenuItem()
                {
                    Text = renameText,
                    Action = RenameHandler
                });
            }

            // The menu object and its Position are passed as parameters to the plugin named
            // "Context Menu".
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = "Context Menu",
                Parameters = new PluginParameters("data", menu).Add("position", menu.Position)
            });
        }

        private void RenameHandler(NativeMenuItem sender)
        {
            if (pluginInfo is IPluginInfoBaseRenamable pluginInfoBaseRenamable)
            {
                // Passes the current UpdateFavoritePlugins subscribers as the callback; this is
                // null when nobody has subscribed.
                pluginInfoBaseRenamable.Rename(UpdateFavoritePlugins);
            }
        }

        private void RemoveHandler(NativeMenuItem sender)
        {
            if (PluginInfo is IPluginInfoBaseRemovable pluginInfoRemovable)
            {
                // Read before Remove, so the favorite list is refreshed only if the plugin was a
                // favorite before removal.
                bool isFavorite = PluginInfo.IsFavorite;

                pluginInfoRemovable.Remove();

                if (isFavorite)
                    RaiseUpdateFavoritePlugins();

                // Takes the icon out of the page and raises OnRemoveRequested, after the plugin
                // itself has been removed.
                Remove();
            }
        }

        protected virtual void UpateFavoriteStatus()
        {
            // Flips the flag first and then notifies listeners. Subclasses call this base first
            // and update their markup afterwards.
            PluginInfo.IsFavorite = !PluginInfo.IsFavorite;

            RaiseUpdateFavoritePlugins();
        }

        private void FavoriteHandler(NativeMenuItem menuItem)
        {
            UpateFavoriteStatus();
        }

        private void OpenPlugin(string sender, object args)
        {
            // The raw click arguments go under "data" and the plugin info under "t-modules".
            var parameters = new PluginParameters("data", args)
                .Add("t-modules", PluginInfo);

            var command = new ApplicationCommandOpenPlugin
            {
                Name = PluginInfo.Name,
                Parameters = parameters,
                CommandCallback = OpenPluginCallback
            };

            Application.Instance.SendCommand(command);

            // Raised right after the command is sent, without waiting for the callback, with the
            // clicked element id as the sender.
            PluginClick?.Invoke(sender, EventArgs.Empty);
        }

        private void OpenPluginCallback(IPlugin pluginContainer)
        {
            // Does nothing unless a symbol was supplied and the opened plugin implements
            // ICurrentSymbol.
            if (SelectedSymbol is not null)
            {
                if (pluginContainer is ICurrentSymbol pluginWithSymbol)
                {
                    pluginWithSymbol.CurrentSymbol = SelectedSymbol;
                }
            }
        }

        public virtual void Remove()
        {
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);

            OnRemoveRequested?.Invoke();
        }
    }
}
