/*
 * Supplies the shared behaviour of lookup fields made of a label, a value text box and a clickable
 * main element. The constructor derives element ids from ElementId and points ContainerId at the
 * value box. Initialization links the label to that box. Focusing the box selects all of its text.
 * Clicks on the main element go to OnComboClicked, which each subclass supplies. Every override
 * calls the base method first and then adds its own HTML updates. UnsubscribeEvents removes the
 * same handlers that SubscribeEvents adds.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public abstract class LookupViewController : ViewController
    {
        protected readonly string valueTextId;
        protected readonly string comboId;
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                // An equal label returns early, so the label HTML is rewritten only when the text
                // actually changes.
                if (_label == value)
                    return;
                _label = value;
                this.BindedObject.UpdateHtml(this.LabelId, HtmlAction.SetInnerHtml, _label);
            }
        }

        public LookupViewController(IHtmlBindable bindedObject, String elementId) : base(bindedObject, elementId)
        {
            this.valueTextId = this.ElementId + _Generated.wdg._valueText;
            this.comboId = this.ElementId + _Generated.wdg._combo;
            this.ContainerId = this.ValueId;
        }

        #region Protected methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Sets the label's "for" target to the value box, which ties the label to that input.
            this.BindedObject.UpdateHtml(this.LabelId, HtmlAction.SetAttributeFor, this.ValueId);
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();
            this.BindedObject.AddEventHandler(this.ValueId, HtmlEvent.Focus, TextBox_Focus, true);
            this.BindedObject.AddEventHandler(this.MainElementId, HtmlEvent.Click, this.OnComboClicked, true);
        }

        protected abstract void OnComboClicked(string elementId, object args);
        #endregion

        #region Private methods

        private void TextBox_Focus(string elementId, object args)
        {
            // Selecting everything on focus means the first keystroke replaces the shown value
            // instead of appending to it.
            this.BindedObject.UpdateHtml(this.ValueId, HtmlAction.SetSelectAll, null);
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();
            this.BindedObject.UpdateHtml(this.ValueId, this.Enabled ? HtmlAction.Show : HtmlAction.Hide, _Generated.wdg._valueText);
        }
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            this.BindedObject.UpdateHtml(ElementId, this.Visible ? HtmlAction.Show : HtmlAction.Hide, _Generated.cls.m_flexTransition_flexEl_flexElHide);
            // The label is a separate element, so its visibility is sent on its own, as the "True"
            // or "False" text from bool.ToString.
            this.BindedObject.UpdateHtml(LabelId, HtmlAction.SetVisible, this.Visible.ToString());
        }
        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            this.BindedObject.RemoveEventHandler(this.ValueId, HtmlEvent.Focus, TextBox_Focus);
            this.BindedObject.RemoveEventHandler(this.MainElementId, HtmlEvent.Click, this.OnComboClicked);
        }

        #endregion

        #region Variables

        private string _label;
        #endregion
    }
}
