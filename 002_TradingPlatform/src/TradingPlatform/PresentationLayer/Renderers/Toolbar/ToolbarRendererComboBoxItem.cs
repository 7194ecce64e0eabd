/*
 * Turns the dropdown button into a bindable combo box that holds a list of ComboItem entries and
 * shows the selected one's title as its text. A click marks the button checked and asks
 * Application to open the "ComboboxPopupForm" plugin. Each item's Action, wired when Items is set,
 * assigns it back through SelectedItem, and the popup's close callback clears Checked again.
 * SelectedItem keeps the items' Selected flags, the text, the ValueChanged event and the bound
 * command in step. Localize relies on titles holding, at each index, the untranslated title of the
 * item at that same index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.DataBinding.Extensions;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolbarRendererComboBoxItem : ToolBarRendererComboButtonItem
    {
        private List<ComboItem> items;
        /// <summary>
        /// Untranslated titles used as localization keys. Items rebuilds this list so that
        /// titles[i] always matches items[i].
        /// </summary>
        private List<string> titles;
        private ComboItem selectedItem;

        /// <summary>
        /// Gets or sets combobox items. 
        /// </summary>
        [Bindable("items")]
        public List<ComboItem> Items
        {
            get { return items; }
            set
            {
                // If SetValue reports no change, the titles and item actions are left as they are.
                // The current selection is kept even when the new list lacks it.
                if (!SetValue(ref items, value, null, GetValueArgs.Empty))
                {
                    return;
                }

                titles.Clear();
                foreach (var comboItem in Items)
                {
                    // Each closure captures its own loop item, so running an item's Action selects
                    // exactly that item.
                    comboItem.Action = () => { SelectedItem = comboItem; };
                    titles.Add(comboItem.Title);
                }
            }
        }


        /// <summary>
        /// Gets or sets combobox selected item.
        /// </summary>
        [Bindable("selectedItem")]
        public ComboItem SelectedItem
        {
            get { return selectedItem; }
            set
            {

                ComboItem oldSelectedItem = SelectedItem;
                // The value is resolved to the equal element of Items. A value not in the list, or
                // null, clears the selection instead of being stored.
                ComboItem newSelectedItem = Items?.FirstOrDefault(item => item.Equals(value));

                if (!SetValue(ref selectedItem, newSelectedItem, null, GetValueArgs.Empty))
                {
                    return;
                }

                // The flags are updated only after a real change. The text is updated before
                // ValueChanged fires and before the command runs, so handlers already see the new
                // Text.
                if (oldSelectedItem != null)
                    oldSelectedItem.Selected = false;

                if (SelectedItem != null)
                    SelectedItem.Selected = true;

                UpdateSelectedTextValue();
                ValueChanged?.InvokeSafely();
                this.TryExecuteCommand();
            }
        }

        public event Action ValueChanged;

        public ToolbarRendererComboBoxItem()
        {
            this.OnMouseClick += ToolbarRendererComboBoxItemOnOnMouseClick;
            titles = new List<string>();
            items = new List<ComboItem>();
        }

        private void ToolbarRendererComboBoxItemOnOnMouseClick(ToolBarRendererBaseItem toolBarRendererBaseItem)
        {
            if (!Enabled)
            {
                return;
            }

            // Checked stays set while the popup is open, so the button is drawn active until
            // OnCloseComboboxPopupCommandCallback clears it.
            Checked = true;

            var rect = ClientRectangle;

            var command = new ApplicationCommandOpenPlugin
            {
                Name = "ComboboxPopupForm",
                Parameters = new PluginParameters("items", Items)
                    .Add("parentPoint", parentToolbar.PointToScreen(ClientRectangle.X,
                        ClientRectangle.Y + Height))
                    .Add("size", rect.Size),
                CommandCallback = OnCloseComboboxPopupCommandCallback
            };

            Application.Instance.SendCommand(command);
        }

        protected void OnCloseComboboxPopupCommandCallback(IPlugin plugin)
        {
            Checked = false;
            parentToolbar?.BGisDirty();
        }

        /// <summary>
        /// Translates each title key through loc._ for the plugin folder. The selected item is
        /// matched by its current title before that title is overwritten, so the displayed text is
        /// refreshed in the same pass.
        /// </summary>
        public void Localize(string pluginFolder)
        {
            for (int i = 0; i < titles.Count; i++)
            {
                string translated = loc._(titles[i], pluginFolder);

                if (selectedItem != null && items[i].Title.Equals(selectedItem.Title))
                {
                    selectedItem.Title = translated;
                    UpdateSelectedTextValue();
                }
                items[i].Title = translated;
            }
        }

        private void UpdateSelectedTextValue()
        {
            Text = SelectedItem?.Title ?? string.Empty;
        }

        /// <summary>
        /// Selects the combobox item with the given value.
        /// </summary>
        public void SetValue(IComparable value)
        {
            // The first item whose Value compares equal to the argument wins. Given items with
            // values 1, 5 and 5, SetValue(5) selects the second one. A value with no match leaves
            // the selection unchanged.
            ComboItem newSelectedItem = Items.FirstOrDefault(i => i.Value.CompareTo(value) == 0);
            if (newSelectedItem != null)
            {
                SelectedItem = newSelectedItem;
            }
        }
    }
}
