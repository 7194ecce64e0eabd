/*
 * Text input that starts searches. An input change stores the new text, raises ValueChanged and
 * requests a search, and Enter also requests one when there is text. Each request cancels the
 * previous token source and passes a fresh token to the virtual Search, so a subclass can drop
 * work made stale by a newer request.
 */
using System.Collections.Generic;
using System.Threading;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public class SearchFieldViewController : ViewController
    {
        private const string INPUT_CLASS_KEY = "input";

        private readonly string searchFieldElementId;
        private string text;
        private CancellationTokenSource cancelationSource;

        /// <summary>
        /// The main element is the input, whose id is ElementId plus HTML_INPUT_CLASS.
        /// </summary>
        protected override string MainElementId => searchFieldElementId;
        public string Text
        {
            get => text;
            set
            {
                // Setting Text also writes it back into the input, including when the change came
                // from the input itself.
                text = value;
                UpdateSearchField();
            }
        }

        private CancellationTokenSource CancelationSource { get => cancelationSource; set => cancelationSource = value; }

        public SearchFieldViewController(IHtmlBindable bindedObject, string templateName) : base(bindedObject, templateName)
        {
            searchFieldElementId = ElementId + HTML_INPUT_CLASS;
        }

        protected override void SubscribeEvents()
        {
            base.SubscribeEvents();

            BindedObject.AddEventHandler(searchFieldElementId, HtmlEvent.OnChange, SearchValueChanged);
            BindedObject.AddEventHandler(searchFieldElementId, HtmlEvent.OnKeyPress, OnKeyPress);
            BindedObject.AddEventHandler(searchFieldElementId, HtmlEvent.OnMouseDown, OnMuseDown);
        }

        protected override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            BindedObject.RemoveEventHandler(searchFieldElementId, HtmlEvent.OnChange, SearchValueChanged);
            BindedObject.RemoveEventHandler(searchFieldElementId, HtmlEvent.OnKeyPress, OnKeyPress);
            BindedObject.RemoveEventHandler(searchFieldElementId, HtmlEvent.OnMouseDown, OnMuseDown);
        }

        /// <summary>
        /// Empty hook for subclasses; the mouse-down event is wired to it in SubscribeEvents.
        /// </summary>
        protected virtual void OnMuseDown(string elementId, object args)
        {
        }

        private void SearchValueChanged(string elementId, object args)
        {
            // A non-string argument leaves Text unchanged but still raises ValueChanged and
            // requests a search.
            if (args is string newText)
                Text = newText;

            OnValueChanged();

            RequestSearch();
        }

        protected virtual void OnKeyPress(string elementId, object args)
        {
            if (args is not Dictionary<string, object> eventArgs)
                return;

            // Enter with empty text, or with text equal to HTML_EMPTY_STRING, does nothing.
            if (eventArgs[JS_EVENT_KEY_CODE].ToString() == JS_ENTER_BUTTON && !string.IsNullOrEmpty(text) && text != HTML_EMPTY_STRING)
            {
                RequestSearch();
            }
        }

        protected void RequestSearch()
        {
            // Cancelling first means a search still holding the old token sees cancellation before
            // the new search starts.
            CancelationSource?.Cancel();

            CancelationSource = new CancellationTokenSource();

            Search(CancelationSource.Token);
        }

        /// <summary>
        /// The default does nothing; subclasses do the lookup and can check the token.
        /// </summary>
        protected virtual void Search(CancellationToken token)
        {
        }

        private void UpdateSearchField()
        {
            BindedObject.UpdateHtml(searchFieldElementId, HtmlAction.SetValueString, text);
        }
    }
}
