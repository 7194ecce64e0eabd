/*
 * Presents a list of ComboItem entries as a value element that opens a drop-down plugin below the
 * control. The SelectedItem setter maps the given item onto the matching entry in Items, moves the
 * Selected flag from the old entry to the new one, writes its title into the value element and
 * calls OnValueChanged. Setting Items gives each entry an Action that selects it and records the
 * original titles, which Localize later passes through loc._ to rebuild the displayed titles.
 * PopulateSelectedItem and ButtonId are virtual hooks for derived classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class DropDownViewController : ViewController
    {
        private string label;
        /// <summary>
        /// Original titles captured when Items was set, indexed like Items; Localize reads from
        /// here, so repeated calls start from the same source text.
        /// </summary>
        private readonly List<string> titles;
        private ComboItem selectedItem;
        private List<ComboItem> items;

        [Bindable("label")]
        public string Label
        {
            get => label;
            set
            {
                if (!SetValue(ref label, value))
                    return;
                BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
            }
        }

        [Bindable("selectedItem")]
        public ComboItem SelectedItem
        {
            get => selectedItem;
            set
            {
                ComboItem comboItem = SelectedItem;
                // Resolves the value to an entry of Items: first by Equals, then by
                // Value.CompareTo returning 0. A value that is not found gives null, which clears
                // the selection. So new ComboItem("x", 5) selects the listed item whose Value is
                // 5, not the passed object.
                ComboItem newItem = value != null ? (Items?.FirstOrDefault(a => a.Equals(value)) ?? Items?.FirstOrDefault(a => a.Value.CompareTo(value.Value) == 0)) : null;
                if (!SetValue(ref selectedItem, newItem))
                    return;
                // Selected flags are updated only when the resolved entry differs from the current
                // one.
                if (comboItem != null)
                    comboItem.Selected = false;
                if (SelectedItem != null)
                    SelectedItem.Selected = true;
                PopulateSelectedItem();
                OnValueChanged(null);
            }
        }

        public void SetValue(IComparable value)
        {
            // Matches by CompareTo on each item's Value; with no match the selection is left
            // unchanged, whereas setting SelectedItem to an unknown item clears it.
            ComboItem comboItem = Items.FirstOrDefault(a => a.Value.CompareTo(value) == 0);
            if (comboItem == null)
                return;
            SelectedItem = comboItem;
        }

        [Bindable("items")]
        public List<ComboItem> Items
        {
            get => items;
            set
            {
                // Only assigning a different list rebuilds the titles and actions; adding items to
                // the existing list does not.
                if (!SetValue(ref items, value))
                    return;
                titles.Clear();
                foreach (ComboItem item in Items)
                {
                    // Each action captures its own item, so invoking it selects exactly that entry
                    // through the SelectedItem setter.
                    item.Action = () => SelectedItem = item;
                    titles.Add(item.Title);
                }
            }
        }

        /// <summary>
        /// Element whose click opens the list; ComboBoxViewController points it at its combo
        /// button.
        /// </summary>
        protected virtual string ButtonId => ValueId;

        public DropDownViewController(IHtmlBindable bindedObject, string elementId)
          : base(bindedObject, elementId)
        {
            titles = new List<string>();
            // Goes through the Items setter, which uses titles, so titles has to be created first.
            Items = new List<ComboItem>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            BindedObject.UpdateHtml(LabelId, HtmlAction.SetAttributeFor, ValueId);
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            PopulateSelectedItem();
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            BindedObject.UpdateHtml(LabelId, HtmlAction.SetVisible, Visible.ToString());
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            BindedObject.UpdateHtml(ValueId, HtmlAction.SetDisabled, (!Enabled).ToString());
            if (Enabled)
                BindedObject.UpdateHtml(ElementId + j.ll.걩걲(), HtmlAction.RemoveClass, j.ll.겕걥());
            else
                BindedObject.UpdateHtml(ElementId + j.ll.걩걲(), HtmlAction.AddClass, j.ll.겕걥());
        }

        protected override void SubscribeEvents() => BindedObject.AddEventHandler(ButtonId, j.ll.걺걤(), OnButtonClick, true);

        protected override void UnsubscribeEvents() => BindedObject.RemoveEventHandler(ButtonId, j.ll.걺걤(), OnButtonClick);

        private void OnButtonClick(string a, object b)
        {
            if (!Enabled)
                return;
            // A CSS class is added to the value element while the list is open and removed again
            // in CommandCallback.
            BindedObject.UpdateHtml(ValueId, HtmlAction.AddClass, j.ll.걺걺());

            Rectangle bounds = Bounds;
            // The plugin receives the Items list itself, a position at the control's bottom-left
            // corner and the control's size.
            Application.Instance.SendCommand(new ApplicationCommandOpenPlugin()
            {
                Name = j.ll.겕겚(),
                Parameters = new PluginParameters(j.ll.걉(), Items)
            .Add(j.ll.겵(), new Point(bounds.X, bounds.Bottom))
            .Add(j.ll.겕겥(), bounds.Size),
                CommandCallback = (plugin => BindedObject.UpdateHtml(ValueId, HtmlAction.RemoveClass, j.ll.걺걺()))
            });
        }

        protected virtual void PopulateSelectedItem() => BindedObject.UpdateHtml(ValueId, HtmlAction.SetInnerHtml, SelectedItem?.Title ?? string.Empty);

        public void Localize(string pluginFolder = null)
        {
            // Each displayed title is rebuilt from the title captured when Items was set, passed
            // to loc._ with pluginFolder and the string from j.ll.겕겗(); the selected title is then
            // redrawn.
            for (int index = 0; index < titles.Count; ++index)
                Items[index].Title = loc._(titles[index], pluginFolder, j.ll.겕겗());
            PopulateSelectedItem();
        }
    }
}
