/*
 * Drives a filter button in an HTML-bound view. A click opens a popup menu plugin that lists
 * filter items below the button, and the button is marked pressed until the menu reports it
 * closed. The menu is only created in OnInitialize, so clicks before that are ignored. Checking a
 * menu item calls OnFiltrationChanged, which refreshes the filter status first and then raises
 * AplyFiltration. In this class OnClearFilter and UpdateFilterStatus do nothing and
 * IsFilterApplied returns false, so subclasses override them to supply real behavior.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace SymbolsLookupPlugin.ViewControllers
{
    public class FilterButtonViewController : ViewController
    {
        /// <summary>
        /// It is public so callers can fill Items, and it is handed to the menu plugin as the
        /// MenuItems parameter.
        /// </summary>
        public TableStringFilterMenu filterMenu;
        private Action _aplyFiltration;

        public event Action AplyFiltration
        {
            add
            {
                Action prevHandler = _aplyFiltration;
                Action newHandler;
                // Swaps in the combined delegate only if the field is unchanged since the
                // snapshot, retrying otherwise; remove below follows the same pattern.
                do
                {
                    newHandler = prevHandler;
                    newHandler = (Action)Delegate.Combine(newHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref _aplyFiltration, newHandler, prevHandler);
                } while (prevHandler != newHandler);
            }
            remove
            {
                Action prevHandler = _aplyFiltration;
                Action newHandler;
                do
                {
                    newHandler = prevHandler;
                    newHandler = (Action)Delegate.Remove(newHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref _aplyFiltration, newHandler, prevHandler);
                } while (prevHandler != newHandler);
            }
        }

        protected virtual bool IsFilterApplied => false;
        public FilterButtonViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            filterMenu = new TableStringFilterMenu
            {
                Items = new List<TableStringFilterMenuItem>(),
                ItemCheckedChanged = OnItemCheckedChanged,
                AllowFiltrerManager = false,
                ClearRequested = OnClearFilter
            };
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            // The click handler added here is removed in UnsubscribeEvents, keeping the two
            // balanced.
            BindedObject.AddEventHandler(ElementId, "click", FilterButtonClick, true);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            BindedObject.RemoveEventHandler(ElementId, "click", FilterButtonClick);
        }

        private void FilterButtonClick(string eventParameter, object htmlValues)
        {
            if (filterMenu == null)
                return;
            var bounds = Bounds;
            // The menu opens at the button's bottom-left corner.
            filterMenu.Position = new Point(bounds.Left, bounds.Bottom);

            // The callback receives the opened plugin so that a MenuClosed handler can be attached
            // to it.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = "MARS QuikView", Parameters = new PluginParameters("MenuItems", filterMenu).Add("Position", filterMenu.Position).Add("ActionType", OwnerPlugin),
                CommandCallback = SubscribeMenuClosedEvent
            });
            // MenuEventHandler removes the pressed class when the menu closes.
            BindedObject.UpdateHtml(ValueId, HtmlAction.AddClass, "pressed");
        }

        private void SubscribeMenuClosedEvent(IPlugin plugin)
        {
            ((IPluginEvents)plugin)?.SubscribeEvent("MenuClosed", MenuEventHandler);
        }

        /// <summary>
        /// The handler detaches itself after one close, so handlers do not pile up across openings;
        /// the cast throws if the plugin does not implement IPluginEvents.
        /// </summary>
        private void MenuEventHandler(IPlugin plugin, object[] args)
        {
            BindedObject.UpdateHtml(ValueId, HtmlAction.RemoveClass, "pressed");
            ((IPluginEvents)plugin)?.UnSubscribeEvent("MenuClosed", MenuEventHandler);
        }

        protected virtual void OnItemCheckedChanged(TableStringFilterMenuItem menuItem)
        {
            OnFiltrationChanged();
        }

        protected void OnFiltrationChanged()
        {
            // The status is refreshed before AplyFiltration fires, so subscribers run after
            // UpdateFilterStatus.
            UpdateFilterStatus();
            _aplyFiltration?.Invoke();
        }

        /// <summary>
        /// Wired as the menu's ClearRequested callback; the base version neither changes anything
        /// nor raises AplyFiltration.
        /// </summary>
        protected virtual void OnClearFilter()
        {

        }

        public virtual void UpdateFilterStatus()
        {

        }
    }
}
