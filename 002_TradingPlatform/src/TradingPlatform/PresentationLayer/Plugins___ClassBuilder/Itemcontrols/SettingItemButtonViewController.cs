/*
 * A setting editor that owns one button and keeps it in step with the editor's lifecycle. Each
 * override runs the base step first and then does the same to the button: initialize, populate,
 * subscribe, unsubscribe, enable, localize and dispose. A click reaches subclasses through
 * OnButtonClick, which is subscribed only while events are subscribed.
 */
namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    using System;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Plugins;
    using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
    /// <summary>
    /// A setting editor with a button (add a row ...): subclasses react in OnButtonClick.
    /// </summary>
    public abstract class SettingItemButtonViewController : SettingItemViewController
    {
        private const string BUTTON = "_button";

        private readonly ButtonViewController button;

        protected SettingItemButtonViewController(IHtmlBindable bindedObject, SettingItem settingItem, string templateName, string parentId = null)
            : base(bindedObject, settingItem, templateName, parentId)
        {
            // The base constructor has already run, so ElementId is set; for ElementId "item" the
            // button's element id is "item_button".
            button = new ButtonViewController(bindedObject, ElementId + BUTTON);
        }

        /// <summary>
        /// False until the editor has been initialized.
        /// </summary>
        protected bool Init { get; set; }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            button.Initialize();
            // Init turns true only after both the base editor and the button have been
            // initialized.
            Init = true;
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            button.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            button.Click += OnButtonClick;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            button.Click -= OnButtonClick;
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            // The button follows the editor's Enabled value, which the base step has just updated.
            button.Enabled = Enabled;
        }

        public override void Localize()
        {
            base.Localize();
            // The button's caption is the setting item's Text, translated.
            button.Text = (string)loc._(SettingItem.Text);
        }

        public override void Dispose()
        {
            base.Dispose();
            button.Dispose();
        }

        /// <summary>
        /// The default does nothing, so a click has no effect unless a subclass overrides this.
        /// </summary>
        protected virtual void OnButtonClick(object sender, EventArgs e)
        {
        }
    }
}
