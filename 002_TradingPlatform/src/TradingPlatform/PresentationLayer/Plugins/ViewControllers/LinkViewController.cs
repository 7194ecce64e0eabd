/*
 * Wraps a bound HTML element as a clickable text link. Assigning Text writes the new value into
 * the element's inner HTML. A click on the element raises Click only while the controller is
 * enabled. The click handler is attached and detached through the base class's SubscribeEvents and
 * UnsubscribeEvents overrides, which pass the same handler method.
 */
using System;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class LinkViewController : ViewController
    {
        #region Params

        [Bindable("text")]
        public string Text
        {
            get { return _text; }
            set
            {
                // When SetValue returns false, the HTML is left untouched and no further work is
                // done.
                if (!SetValue(ref _text, value, null, Notify.Text()))
                    return;
                this.BindedObject.UpdateHtml(this.MainElementId, HtmlAction.SetInnerHtml, _text);
            }
        }

        #endregion

        #region Events

        public event EventHandler Click;
        #endregion

        public LinkViewController(IHtmlBindable bindedObject, string elementId)
            : base(bindedObject, elementId)
        {
        }

        #region Protected methods

        protected override void SubscribeEvents()
        {
            this.BindedObject.AddEventHandler(this.MainElementId, HtmlEvent.Click, this.LinkView_Click, true);
        }

        protected override void UnsubscribeEvents()
        {
            this.BindedObject.RemoveEventHandler(this.MainElementId, HtmlEvent.Click, this.LinkView_Click);
        }
        #endregion

        #region Private methods

        private void LinkView_Click(string elementId, object args)
        {
            // Clicks on a disabled link are dropped here. The HTML handler stays attached while
            // Enabled is false.
            if (!this.Enabled)
                return;
            this.Click?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Variables

        private string _text;
        #endregion
    }
}
