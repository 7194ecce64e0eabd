/*
 * Binds one custom hotkey row in the HTML view to a CustomHotkeyInformation object. The
 * constructor creates child controllers for an active checkbox, a name text box, a settings button
 * and a select button, each addressed by the row's ElementId plus its own suffix. Initialize,
 * populate, subscribe and unsubscribe each run the base step first and then apply the same step to
 * the children. Edits in the row write straight back to the hotkey object, the select button
 * raises Selected with it, and any change event on the row raises Changed. Dispose removes the
 * row's element from the page.
 */
using System;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 걤
{
    internal class CustomHotkeyItemViewController : HotkeyViewController
    {
        internal const string StrategyType = "strategy";

        internal const string SelectType = "select";

        internal const string WarningType = "warning";

        internal const string WithButtonType = "withButton";

        private readonly CustomHotkeyInformation hotkeyInformation;

        protected readonly CheckBoxViewController activeCheckBox;

        protected readonly TextBoxViewController nameTextBox;

        protected readonly ButtonViewController settingsButton;

        protected readonly ButtonViewController selectButton;

        internal event Action Changed;

        internal event Action<CustomHotkeyInformation> Selected;

        public CustomHotkeyItemViewController(IHtmlBindable bindedObject, CustomHotkeyInformation hotkey, string elementType = "customHotkeyItem", string id = null)
            : base(bindedObject, hotkey, elementType, id)
        {
            // Every handler below reads or writes this one instance, so edits in the row change
            // the object the caller passed in.
            hotkeyInformation = hotkey;
            // Each child id is ElementId plus a different suffix, so two rows never share control
            // ids as long as their ElementIds differ.
            activeCheckBox = new CheckBoxViewController(bindedObject, ElementId + j.ll.걬걚());
            nameTextBox = new TextBoxViewController(bindedObject, ElementId + j.ll.겕걭(), false);
            settingsButton = new ButtonViewController(bindedObject, ElementId + j.ll.갾걈());
            selectButton = new ButtonViewController(bindedObject, ElementId + j.ll.겕게());
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            activeCheckBox.Initialize();
            nameTextBox.Initialize();
            settingsButton.Initialize();
            selectButton.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            // The value is assigned before Populate so the checkbox is rendered with the current
            // state.
            activeCheckBox.Checked = hotkeyInformation.IsActive;
            activeCheckBox.Populate();
            // UpdateWarning also sets settingsButton.Enabled, so it and the assignment below both
            // derive it from HasSettings.
            this.UpdateWarning();
            nameTextBox.Text = hotkeyInformation.Name;
            nameTextBox.Populate();
            settingsButton.Enabled = hotkeyInformation.HasSettings;
            settingsButton.Populate();
            selectButton.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            activeCheckBox.ValueChanged += OnActiveCheckBoxChanged;
            nameTextBox.OnTextChanged += OnNameTextChanged;
            settingsButton.Click += OnSettingsButtonClick;
            selectButton.Click += OnSelectButtonClick;
            // This handler is registered on the bound object rather than on a child controller.
            // UnsubscribeEvents must pass the same element id and event name to remove it.
            BindedObject.AddEventHandler(ElementId + j.ll.갾걖(), j.ll.걺걤(), OnHtmlChanged, true);
        }

        protected override void SubscribeClick(string a)
        {
            // The base subscription gets a suffixed id, and UnsubscribeClick adds the same suffix, so subscribe
            // and unsubscribe stay paired.
            base.SubscribeClick(a + j.ll.걬겻());
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            activeCheckBox.ValueChanged -= OnActiveCheckBoxChanged;
            nameTextBox.OnTextChanged -= OnNameTextChanged;
            settingsButton.Click -= OnSettingsButtonClick;
            selectButton.Click -= OnSelectButtonClick;
            BindedObject.RemoveEventHandler(ElementId + j.ll.갾걖(), j.ll.걺걤(), OnHtmlChanged);
        }

        protected override void UnsubscribeClick(string a)
        {
            base.UnsubscribeClick(a + j.ll.걬겻());
        }

        public override void Dispose()
        {
            base.Dispose();
            // After base cleanup, the row's own element is removed from the page with empty
            // content.
            BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, string.Empty);
        }

        private void OnActiveCheckBoxChanged(ViewController sender)
        {
            hotkeyInformation.IsActive = activeCheckBox.Checked;
        }

        private void OnNameTextChanged()
        {
            hotkeyInformation.Name = nameTextBox.Text;
        }

        protected virtual void OnSettingsButtonClick(object sender, EventArgs e)
        {
            // HasSettings is checked again here, even though the button is disabled when it is
            // false.
            if (hotkeyInformation.HasSettings)
            {
                // The hotkey object itself goes into the plugin parameters together with the title
                // from the virtual GetSettingsTitle, so the opened plugin receives this same
                // instance.
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.걩겞(),
                    Marker = ElementId,
                    Parameters = new PluginParameters(j.ll.걩겡(), hotkeyInformation).Add(j.ll.겇(), GetSettingsTitle())
                });
            }
        }

        private void OnSelectButtonClick(object sender, EventArgs e)
        {
            Selected?.Invoke(hotkeyInformation);
        }

        private void OnHtmlChanged(string elementId, object value)
        {
            Changed?.Invoke();
        }

        protected virtual string GetSettingsTitle()
        {
            // The title is built from Name at click time, so a rename in the text box shows up the
            // next time settings are opened.
            return j.ll.겵걇() + hotkeyInformation.Name + j.ll.갾걗();
        }

        protected void UpdateWarning()
        {
            settingsButton.Enabled = hotkeyInformation.HasSettings;
            // The class is added when HasErrors is false and removed when it is true. For example,
            // a hotkey with errors loses the class and one without errors gains it.
            BindedObject.UpdateHtml(ElementId + j.ll.갾겭(), hotkeyInformation.HasErrors ? HtmlAction.RemoveClass : HtmlAction.AddClass, j.ll.걩걗());
        }
    }
}
