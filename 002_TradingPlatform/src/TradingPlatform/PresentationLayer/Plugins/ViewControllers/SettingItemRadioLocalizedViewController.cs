namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Setting item UI controls for radio selection button.
    /// Contains a radio group and label. Localized item text
    /// </summary>
    public class SettingItemRadioLocalizedViewController : SettingItemViewController
    {
        /// <summary>
        /// Only set when the setting item is a SettingItemRadioLocalized; any other item type
        /// leaves this null and OnPopulate then fails on Items.
        /// </summary>
        private BusinessLayer.SettingItemRadioLocalized currentSettingItem;
        private RadioButtonSwitcherViewController radioButtonSwitcher;
        /// <summary>
        /// Appends class to the radio group
        /// </summary>
        public string ComboRadioClass
        {
            get;
            set;
        }

        /// <summary>
        /// Appends class to radio on the left
        /// </summary>
        public string LeftRadioClass
        {
            get;
            set;
        }

        /// <summary>
        /// Appends class to radio on the right
        /// </summary>
        public string RightRadioClass
        {
            get;
            set;
        }

        /// <summary>
        /// Default c-tor
        /// </summary>
        /// <param name="bindedObject">
        /// Entity to bind this controller
        /// </param>
        /// <param name="settingItem">
        /// Setting item 
        /// </param>
        /// <param name="parentId">
        /// Identifier of parent element
        /// </param>
        public SettingItemRadioLocalizedViewController(IHtmlBindable bindedObject, BusinessLayer.SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎걳(), parentId)
        {
            this.currentSettingItem = settingItem as BusinessLayer.SettingItemRadioLocalized;
            // The switcher shares this controller's element id, so it renders inside the same
            // template element.
            this.radioButtonSwitcher = new RadioButtonSwitcherViewController(bindedObject, ElementId);
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            radioButtonSwitcher.Initialize();
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            // The switcher is populated before items, selection and labels are pushed, so the
            // rendered radios exist before their text and state are set.
            radioButtonSwitcher.Populate();
            radioButtonSwitcher.Items = this.currentSettingItem.Items;
            // A value that is not a SelectItem yields a null selection rather than an exception.
            radioButtonSwitcher.SelectedItem = SettingItem.Value as BusinessLayer.SelectItem;
            // One label per item, by index; the switcher is expected to hold as many radios as the
            // item list has entries.
            for (int i = 0; i < this.currentSettingItem.Items.Count; i++)
            {
                this.radioButtonSwitcher.SetLabel(i, this.currentSettingItem.Items[i].Text);
            }
            // Classes are copied at populate time, so changes to the three class properties after
            // this only show on the next populate.
            radioButtonSwitcher.ComboRadioClass = ComboRadioClass;
            radioButtonSwitcher.LeftRadioClass = LeftRadioClass;
            radioButtonSwitcher.RightRadioClass = RightRadioClass;
            base.OnPopulate();
        }

        /// <inheritdoc />
        protected override void UpdateEnability()
        {
            // UpdateEnability can be reached before the constructor assigns the switcher, so a
            // null check guards it.
            if (radioButtonSwitcher != null)
            {
                radioButtonSwitcher.Enabled = Enabled;
            }
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            radioButtonSwitcher.ValueChanged += this.OnRadioButtonSwitcherValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            radioButtonSwitcher.ValueChanged -= this.OnRadioButtonSwitcherValueChanged;
        }

        /// <summary>
        /// The selected item is written back to the setting before listeners are told, so they read
        /// the new value.
        /// </summary>
        private void OnRadioButtonSwitcherValueChanged(ViewController sender)
        {
            SettingItem.Value = this.radioButtonSwitcher.SelectedItem;
            OnValueChanged();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();

            this.currentSettingItem = null;
            // The switcher is disposed after the base, which unsubscribes events first.
            this.radioButtonSwitcher.Dispose();
        }

        /// <inheritdoc />
        public override void Localize()
        {
            base.Localize();
            this.radioButtonSwitcher.Localize();
        }
    }
}
