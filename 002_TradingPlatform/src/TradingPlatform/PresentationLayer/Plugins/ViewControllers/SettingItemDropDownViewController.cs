namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using BusinessLayer;
    using BusinessLayer.DataBinding;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;
    using PresentationLayer.Plugins.ViewControllers.Converters;

    /// <summary>
    /// Setting item UI controls for combo box.
    /// Contains a label and combo box.
    /// </summary>
    internal class SettingItemDropDownViewController : SettingItemViewController
    {
        /// <summary>
        /// Created once in the constructor and shared by the binding, event and lifetime methods
        /// below.
        /// </summary>
        protected readonly DropDownViewController dropDown;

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
        public SettingItemDropDownViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : this(bindedObject, settingItem, global::j.ll.걎겋(), parentId)
        {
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
        /// <param name="templateName">
        /// html template name
        /// </param>
        /// <param name="parentId">
        /// Identifier of parent element
        /// </param>
        protected SettingItemDropDownViewController(IHtmlBindable bindedObject, SettingItem settingItem, string templateName, string parentId = null)
            : base(bindedObject, settingItem, templateName, parentId)
        {
            // The drop-down reuses this controller's element id and lives inside the same
            // template.
            this.dropDown = new DropDownViewController(bindedObject, ElementId);
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.dropDown.Initialize();
        }

        /// <inheritdoc />
        protected override void BindContext()
        {
            base.BindContext();

            // The label binding is kept in LabelBinding and passes through a localizing converter,
            // so the shown text follows the current language.
            LabelBinding = this
                .Bind(this.dropDown, global::j.ll.걩걧(), global::j.ll.걩걇())
                .WithConvertor(new StringToLocalizedStringConverter())
                .ApplyValue();

            // Item source binding; subclasses choose the converter through CreateItemsConverter,
            // for example select items instead of strings.
            this
                .Bind(this.dropDown, global::j.ll.걮겠())
                .WithConvertor(this.CreateItemsConverter())
                .ApplyValue();

            // Selected value is bound both ways under a second key, converted by
            // CreateSelectedItemConverter, so the setting item value follows the user's pick.
            this
                .Bind(this.dropDown, global::j.ll.걎걢(), global::j.ll.걺걥())
                .WithConvertor(this.CreateSelectedItemConverter())
                .ApplyValue();
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();
            this.dropDown.Populate();
        }

        /// <inheritdoc />
        protected override void UpdateEnability()
        {
            // May run before the constructor body assigns the drop-down, hence the null check.
            if (this.dropDown != null)
            {
                this.dropDown.Enabled = Enabled;
            }

            // Besides the inner control, a class is added to the outer element when disabled and
            // removed when enabled, so the whole row reflects the state.
            BindedObject.UpdateHtml(MainElementId, Enabled ? HtmlAction.RemoveClass : HtmlAction.AddClass, global::j.ll.겕걥());
        }

        /// <inheritdoc />
        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.dropDown.ValueChanged += this.OnComboBoxValueChanged;
        }

        /// <inheritdoc />
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.dropDown.ValueChanged -= this.OnComboBoxValueChanged;
        }

        /// <summary>
        /// The value already flows through the two-way binding, so only a notification is raised
        /// here.
        /// </summary>
        private void OnComboBoxValueChanged(ViewController sender)
        {
            OnValueChanged();
        }

        /// <inheritdoc />
        public override void Localize()
        {
            base.Localize();
            this.dropDown.Localize();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            this.dropDown.Dispose();
        }

        /// <summary>
        /// Return converter between item source.
        /// Default is <see cref="StringCollectionComboItemCollectionConverter"/>>
        /// </summary>
        /// <returns> item source converter </returns>
        protected virtual IBindingValueConverter CreateItemsConverter()
            => new StringCollectionComboItemCollectionConverter();

        /// <summary>
        /// Return converter between item selection.
        /// Defaul is <see cref="StringComboItemConverter" />
        /// </summary>
        /// <returns> item selected item converter </returns>
        protected virtual IBindingValueConverter CreateSelectedItemConverter()
            => new StringComboItemConverter();
    }
}
