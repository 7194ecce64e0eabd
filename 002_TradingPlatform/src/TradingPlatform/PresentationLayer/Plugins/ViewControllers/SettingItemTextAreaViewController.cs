/*
 * Edits a multi-line text setting through a text box whose label is the translated setting text.
 * The setting's ApplyOnEachInput flag is passed to the text box when it is created. Populate fills
 * the label and the text from the setting, and each text box change writes the text back to
 * SettingItem.Value before raising the value change.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using BusinessLayer;

    using PresentationLayer.Plugins;
    using PresentationLayer.Plugins.ViewControllers;

    /// <summary>
    /// Setting item UI controls for label and textarea
    /// </summary>
    internal class SettingItemTextAreaViewController : SettingItemViewController
    {
        private SettingItemTextArea textAreaSettingItem;
        private TextBoxViewController textBox;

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
        public SettingItemTextAreaViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, global::j.ll.걎걪(), parentId)
        {
            // The setting must be a SettingItemTextArea; any other type makes this cast null, and
            // the next line then throws.
            this.textAreaSettingItem = settingItem as SettingItemTextArea;
            this.textBox = new TextBoxViewController(bindedObject, ElementId, this.textAreaSettingItem.ApplyOnEachInput);
        }

        /// <inheritdoc />
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.textBox.Initialize();
        }

        /// <inheritdoc />
        protected override void OnPopulate()
        {
            base.OnPopulate();

            this.textBox.Populate();
            this.textBox.Label = TradingPlatform.BusinessLayer.loc._(SettingItem.Text, localizationNamespace: global::j.ll.걎걭());
            // A value that is not a string is passed as null.
            this.textBox.Text = SettingItem.Value as string;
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
            // The setting is updated before listeners are told of the change.
            SettingItem.Value = this.textBox.Text;
            OnValueChanged();
        }

        /// <inheritdoc />
        public override void Localize()
        {
            base.Localize();
            // Same label text as in OnPopulate, so a language switch relabels the box.
            this.textBox.Label = TradingPlatform.BusinessLayer.loc._(SettingItem.Text, localizationNamespace: global::j.ll.걎걭());
        }   

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            this.textBox.Dispose();
        }
    }
}
