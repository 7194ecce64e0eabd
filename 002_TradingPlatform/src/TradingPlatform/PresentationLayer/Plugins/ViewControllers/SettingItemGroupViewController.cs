namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    using System;
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// Edits a setting that holds other settings (a group, a list of levels ...): one editor per
    /// inner setting shown in the settings UI, below the setting's text, made by the factory it is
    /// given first. A change of any inner setting is a change of this one.
    /// </summary>
    public class SettingItemGroupViewController : SettingItemViewController
    {
        private const string TEMPLATE_NAME = "Setting.GroupViewController";

        private readonly List<SettingItemViewController> controllers = new List<SettingItemViewController>();
        private readonly ViewControllerFactory customFactory;

        public SettingItemGroupViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null, ViewControllerFactory customFactory = null)
            : base(bindedObject, settingItem, TEMPLATE_NAME, parentId)
        {
            this.customFactory = customFactory;
        }

        /// <summary>
        /// The editors of the inner settings.
        /// </summary>
        public IEnumerable<SettingItemViewController> Controllers => controllers;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (SettingItem.Value is IEnumerable<SettingItem> items)
            {
                foreach (var item in items)
                {
                    if (item.VisibilityMode is VisibilityMode.HiddenInSettingsUI or VisibilityMode.Hidden or VisibilityMode.Hide or VisibilityMode.Invisible)
                        continue;
                    SettingItemViewController controller;
                    try
                    {
                        controller = CreateController(BindedObject, item, ContainerId, customFactory);
                    }
                    catch (Exception ex)
                    {
                        // A setting with no editor is left out; the others are still shown.
                        Core.Instance.Loggers.Log(ex);
                        continue;
                    }
                    if (controller == null)
                        continue;

                    controller.ValueChanged += OnInnerValueChanged;
                    controllers.Add(controller);
                }
            }
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            foreach (var controller in controllers)
                controller.Populate();
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            foreach (var controller in controllers)
                controller.Enabled = Enabled;
        }

        public override void Localize()
        {
            base.Localize();
            foreach (var controller in controllers)
                controller.Localize();
        }

        public override void Dispose()
        {
            foreach (var controller in controllers)
            {
                controller.ValueChanged -= OnInnerValueChanged;
                controller.Dispose();
            }
            controllers.Clear();
            base.Dispose();
        }

        private void OnInnerValueChanged(ViewController sender) => OnValueChanged(sender);
    }
}
