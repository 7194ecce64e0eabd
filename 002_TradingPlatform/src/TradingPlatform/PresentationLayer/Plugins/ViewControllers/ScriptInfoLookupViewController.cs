/*
 * Lookup field that holds one selected script info, shows its name, and opens a picker supplied by
 * a subclass when clicked. The picker's callback assigns SelectedScriptInfo, which rewrites the
 * text and raises ValueChanged.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public abstract class ScriptInfoLookupViewController<TScriptInfo> : LookupViewController
        where TScriptInfo : ScriptInfo
    {
        private TScriptInfo selectedScriptInfo;

        public TScriptInfo SelectedScriptInfo
        {
            get => selectedScriptInfo;
            set
            {
                // There is no equality check: every assignment, even of the same object, redraws
                // the text and raises ValueChanged.
                selectedScriptInfo = value;

                ChangeText(selectedScriptInfo);

                OnValueChanged();
            }
        }

        public ScriptInfoLookupViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Redraws from the stored value, so a selection assigned before populate is shown.
            ChangeText(selectedScriptInfo);
        }

        protected override void OnComboClicked(string elementId, object args)
        {
            if (!Enabled)
                return;

            // Clicks are ignored while disabled. The picker opens 5 pixels up and left of the
            // control; for example, a location of (100, 40) becomes (95, 35).
            var position = Bounds.Location;
            position.X -= 5;
            position.Y -= 5;

            ShowLookupPlugin(position, IndicatorSelected);
        }

        private void ChangeText(TScriptInfo scriptInfo)
        {
            // A null selection clears both the input value and the visible text.
            string name = scriptInfo?.Name ?? string.Empty;

            base.BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, name);
            base.BindedObject.UpdateHtml(valueTextId, HtmlAction.SetInnerHtml, name);
        }

        private void IndicatorSelected(TScriptInfo scriptInfo)
        {
            this.SelectedScriptInfo = scriptInfo;
        }

        protected abstract void ShowLookupPlugin(Point position, System.Action<TScriptInfo> callback);
    }
}
