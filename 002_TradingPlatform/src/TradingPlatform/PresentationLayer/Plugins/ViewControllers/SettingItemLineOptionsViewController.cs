/*
 * Wraps a LineOptions setting in a LineOptionsViewController that is built on the setting's
 * current value and shares this ElementId. Each update from the child stores a clone of the new
 * options in the setting and raises OnValueChanged with this controller as the sender. Localize
 * sets the child's label from the setting text and localizes its line-style control using the
 * owning plugin's folder name.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SettingItemLineOptionsViewController : SettingItemViewController
    {
        private LineOptionsViewController viewControllerLineOptions;

        private SettingItemLineOptions settingItemLineOptions;
        public SettingItemLineOptionsViewController(IHtmlBindable bindedObject, SettingItem settingItem, string parentId = null)
            : base(bindedObject, settingItem, "Settings.LineOptionsViewController.cshtml", parentId)
        {
            settingItemLineOptions = settingItem as SettingItemLineOptions;
            // The child receives the setting's value at construction time.
            viewControllerLineOptions = new LineOptionsViewController(this.BindedObject, (LineOptions)settingItemLineOptions.Value, ElementId);
           
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            viewControllerLineOptions?.Initialize();
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            viewControllerLineOptions?.Populate();
            
            // Localize runs after populate, so the child's label and line-style texts are set
            // again on every population.
            this.Localize();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            viewControllerLineOptions.LineOptionsUpdated += viewControllerLineOptions_LineOptionsUpdated;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            viewControllerLineOptions.LineOptionsUpdated -= viewControllerLineOptions_LineOptionsUpdated;
        }

        private void viewControllerLineOptions_LineOptionsUpdated(LineOptions obj)
        {
            // The setting stores the result of Clone() rather than the object the child raised.
            settingItemLineOptions.Value = obj.Clone() as LineOptions;
            this.OnValueChanged(this);
        }


        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            
            viewControllerLineOptions.Enabled = this.Enabled;
        }

        public override void Localize()
        {
            base.Localize();
            viewControllerLineOptions.Label = $"{loc._(this.settingItemLineOptions.Text)}";

            // Line-style localization needs the plugin's folder name, so it is skipped when no
            // owner plugin is set.
            if (this.OwnerPlugin != null)
                this.viewControllerLineOptions.lineStyleViewController.Localize(this.OwnerPlugin.PluginInfo.FolderName);
            
        }
    }
}
