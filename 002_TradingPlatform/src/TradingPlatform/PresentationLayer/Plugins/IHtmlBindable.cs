namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IHtmlBindable
    {
        /// <summary>
        /// Registers a JavaScript handler for one event on one element; events do not propagate
        /// further unless stopPropogation is passed as false. With addPrefix, elementId is taken as
        /// relative to the page of the bound object, whose prefix is put before it.
        /// </summary>
        void AddEventHandler(string elementId, string eventName, JavaScriptHandler handler, bool stopPropogation = true, bool addPrefix = false);

        void RemoveEventHandler(string elementId, string eventName, JavaScriptHandler handler);

        void UpdateHtml(string elementId, HtmlAction htmlAction, string value = null);

        /// <summary>
        /// With no parentNodeId given, the template is inserted relative to elementId, at the end
        /// by default.
        /// </summary>
        void InsertTemplate(string templateName, string elementId, string parentNodeId = null, HtmlInsertPosition position = HtmlInsertPosition.BeforeEnd);

        NativeJavascriptResponse GetHtmlValue(string elementId, HtmlGetValueAction htmlAction, string additionalParam = null);
    }
}
