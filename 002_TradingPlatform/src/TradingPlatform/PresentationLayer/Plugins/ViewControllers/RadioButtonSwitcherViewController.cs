/*
 * Builds a group of radio buttons from a list of SelectItem values and keeps SelectedItem in step
 * with the checked button. Assigning Items disposes the old buttons and creates one
 * RadioButtonViewController per item, all sharing ElementId as their name. Checking a button sets
 * SelectedItem and unchecks its partner, while setting SelectedItem checks the button whose item
 * value compares equal. The Left/Right class setters and the partner logic address the first two
 * buttons by position.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public sealed class RadioButtonSwitcherViewController : ViewController
    {
        private string label;
        public string Label
        {
            get => label;
            set
            {
                if (label == value)
                    return;

                label = value;
                base.BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
            }
        }

        private SelectItem selectedItem;
        [Bindable("selectedItem")]
        public SelectItem SelectedItem
        {
            get => selectedItem;
            set
            {
                if (!SetValue(ref selectedItem, value))
                    return;

                if (value != null)
                {
                    // Matches by comparing the items' Value fields with CompareTo rather than by
                    // reference, so a different SelectItem with an equal value still checks the
                    // matching button.
                    var correstpondingRadioButton = radioButtonsList?.FirstOrDefault(item => (item.Tag as SelectItem).Value.CompareTo(value.Value) == 0);
                    if (correstpondingRadioButton != null)
                        correstpondingRadioButton.Checked = true;
                }

                OnValueChanged();
            }
        }

        private List<SelectItem> items;

        [Bindable("items")]
        public List<SelectItem> Items
        {
            // Returns a copy, so changing the returned list does not affect the buttons; changes
            // need a new assignment to Items.
            get => new List<SelectItem>(items);
            set
            {
                // The old buttons are removed first, so assigning null leaves the switcher with no
                // buttons.
                ClearRadioButtons();

                if (value == null)
                    return;

                items = value;

                int index = 0;

                // Keeps the current selection checked when it is in the new list. Otherwise, for
                // example when IndexOf returns -1, the first button is checked.
                if (SelectedItem is not null)
                {
                    index = items.IndexOf(SelectedItem);
                }

                if (index < 0)
                    index = 0;

                for (int i = 0; i < items.Count; i++)
                {
                    // Each button gets the id ElementId-i and the shared name ElementId, for
                    // example "mode-0" and "mode-1" for ElementId "mode", which groups them as one
                    // radio set.
                    var newRadioButtonViewController = new RadioButtonViewController(BindedObject, $"{ElementId}-{i}")
                    {
                        Name = ElementId,
                        Tag = items[i]
                    };

                    // Initialize and Populate run, and Checked is set, before this class's
                    // ValueChanged handler is attached, so the initial check does not reach that
                    // handler.
                    newRadioButtonViewController.Initialize();
                    newRadioButtonViewController.Populate();

                    newRadioButtonViewController.Checked = i == index;
                    newRadioButtonViewController.ValueChanged += ValueChanged;

                    radioButtonsList.Add(newRadioButtonViewController);
                }
            }
        }

        private readonly List<RadioButtonViewController> radioButtonsList;
        private readonly string comboId;

        protected override string MainElementId => ElementId;

        public RadioButtonSwitcherViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
            radioButtonsList = new List<RadioButtonViewController>();
            comboId = ElementId + HTML_COMBO_CLASS;
        }

        /// <summary>
        /// The index is a position in the current button list and must be in range.
        /// </summary>
        public void SetLabel(int index, string label)
        {
            radioButtonsList[index].Label = label;
        }

        public string ComboRadioClass
        {
            set => base.BindedObject.UpdateHtml(comboId, HtmlAction.SetClass, value);
        }

        public string LeftRadioClass
        {
            set => radioButtonsList[0].FakeLabelClass = value;
        }

        public string RightRadioClass
        {
            set => radioButtonsList[1].FakeLabelClass = value;
        }

        protected override void UpdateEnability()
        {
            radioButtonsList?.ForEach(x => x.Enabled = Enabled);
        }

        public override void Dispose()
        {
            ClearRadioButtons();

            base.Dispose();
        }

        private void ValueChanged(ViewController viewController)
        {
            if (viewController is not RadioButtonViewController radioButton)
                return;

            if (viewController.Tag is not SelectItem viewControllerItem)
            {
                return;
            }

            // Only the button that became checked drives the selection; the unchecks caused below
            // return here.
            if (!radioButton.Checked)
            {
                return;
            }

            SelectedItem = viewControllerItem;

            int index = radioButtonsList.IndexOf(radioButton);
            if (index < 0)
                return;

            // Unchecks the partner: index 0 unchecks button 1, and any other index unchecks button
            // 0.
            radioButtonsList[index == 0 ? 1 : 0].Checked = !radioButton.Checked;
        }

        private void ClearRadioButtons()
        {
            // Handlers are detached before disposal so that disposed buttons no longer update
            // SelectedItem.
            foreach (var radioButton in radioButtonsList)
            {
                radioButton.ValueChanged -= ValueChanged;
                radioButton.Dispose();
            }

            radioButtonsList.Clear();
        }

        public void Localize()
        {
            if (radioButtonsList is not null)
            {
                foreach (var radioButton in radioButtonsList)
                {
                    radioButton.Localize();
                }
            }
        }
    }
}
