namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using BusinessLayer;
    using BusinessLayer.DataBinding;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;

    /// <summary>
    /// Setting item UI controls for label and textbox
    /// </summary>
    internal class SettingItemStringViewController : SettingItemViewController
    {
        /// <summary>
        /// Readonly; created once with this controller's element id.
        /// </summary>
        private readonly TextBoxViewController textBox;

        /// <summary>
        /// Suffix of the element that shows a setting's text.
        /// </summary>
        public const string SettingLabel = "SettingLabel";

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
        public SettingItemStringViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎걎(), parentId)
        {
            var stringSettingItem = settingItem as BusinessLayer.SettingItemString;
            // A non-string setting item yields false, so the text box then does not apply on every
            // keystroke.
            this.textBox = new TextBoxViewController(bindedObject, ElementId, stringSettingItem?.ApplyOnEachInput ?? false);
        }

        /// <summary>
        /// The text box shows the given hint while it is empty.
        /// </summary>
        public SettingItemStringViewController(IHtmlBindable bindedObject, SettingItem settingItem, string placeholder, string parentId)
            : this(bindedObject, settingItem, parentId)
        {
            this.placeholder = placeholder;
        }

        private readonly string placeholder;

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.textBox.Initialize();
            if (!string.IsNullOrEmpty(this.placeholder))
                BindedObject.UpdateHtml(ElementId + ".Value", HtmlAction.SetAttributePlaceHolder, loc._(this.placeholder));
        }

        /// <inheritdoc />
        protected override void BindContext()
        {
            base.BindContext();

            // Label goes through a localizing converter and is stored in LabelBinding.
            LabelBinding = this
                .Bind(this.textBox, global::j.ll.걩걧(), global::j.ll.걩걇())
                .WithConvertor(new StringToLocalizedStringConverter())
                .ApplyValue();

            // Text is bound two-way to the value, so the change handler only has to notify.
            this
                .Bind(this.textBox, global::j.ll.걩걇(), global::j.ll.걺걥())
                .ApplyValue();
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.textBox.Populate();
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.textBox.ValueChanged += this.OnTextBoxValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.textBox.ValueChanged -= this.OnTextBoxValueChanged;
        }

        private void OnTextBoxValueChanged(ViewController sender)
        {
            OnValueChanged();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            this.textBox.Dispose();
        }
    }
}
