/*
 * A generic hotkey row for hotkeys bound to a script, pairing a lookup controller with a
 * ScriptInfoCustomHotkeyInformation of the same script type. Subclasses must assign
 * lookupController in their constructor, because every lifecycle method here uses it without a
 * null check. Picking a script in the lookup writes it to the hotkey information, enables the
 * settings button when that script has settings, and refreshes the warning.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom.Collection;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace 겱
{
    internal class ScriptInfoCustomHotkeyController<TLookupController, TScriptInfo, THotkeyInformation> : 걤.CustomHotkeyItemViewController where TLookupController : ScriptInfoLookupViewController<TScriptInfo>

            where TScriptInfo : ScriptInfo

            where THotkeyInformation : ScriptInfoCustomHotkeyInformation<TScriptInfo>
    {
        /// <summary>
        /// This field is not readonly and is not set here; subclass constructors assign it.
        /// </summary>
        protected TLookupController lookupController;

        protected readonly THotkeyInformation scriptHotkeyInformation;

        public ScriptInfoCustomHotkeyController(IHtmlBindable bindedObject, THotkeyInformation customHotkeyInformation, string parentId = null)
            : base(bindedObject, customHotkeyInformation, j.ll.걬겘(), parentId)
        {
            scriptHotkeyInformation = customHotkeyInformation;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            lookupController.Initialize();

            BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺겒());
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // The selection is set before Populate so the lookup renders with the stored script.
            lookupController.SelectedScriptInfo = scriptHotkeyInformation.ScriptInfo;

            lookupController.Populate();
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            lookupController.ValueChanged += OnLookupValueChanged;
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            lookupController.ValueChanged -= OnLookupValueChanged;
        }

        public override void Dispose()
        {
            base.Dispose();

            // The lookup belongs to this controller and is disposed after the base.
            lookupController.Dispose();
        }

        protected override string GetSettingsTitle()
        {
            var scriptName = scriptHotkeyInformation.ScriptInfo != null ? scriptHotkeyInformation.ScriptInfo.Name : null;

            // With a script chosen, the title joins j.ll.겵걇(), the script name and j.ll.걪걤();
            // without one, the base title is used.
            return scriptHotkeyInformation.ScriptInfo != null ? j.ll.겵걇() + scriptName + j.ll.걪걤() : base.GetSettingsTitle();
        }

        private void OnLookupValueChanged(ViewController viewController)
        {
            scriptHotkeyInformation.ScriptInfo = lookupController.SelectedScriptInfo;
            // The button's state follows the newly selected script.
            settingsButton.Enabled = scriptHotkeyInformation.HasSettings;

            UpdateWarning();
        }
    }
}
