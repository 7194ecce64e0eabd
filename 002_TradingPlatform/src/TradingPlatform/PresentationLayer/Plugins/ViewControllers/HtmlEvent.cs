/*
 * Holds page event names as lowercase strings. Both bare forms such as click and on-prefixed forms
 * such as onclick are listed.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Names of the page events that view controllers subscribe to through IHtmlBindable.AddEventHandler.
    /// </summary>
    public static class HtmlEvent
    {
        public const string Blur = "blur";
        public const string Change = "change";
        /// <summary>
        /// Holds the same text as HtmlActionEvents.Click, so both constants name the same event.
        /// </summary>
        public const string Click = "click";
        public const string Contextmenu = "contextmenu";
        public const string Focus = "focus";
        public const string Input = "input";
        public const string KeyUp = "keyup";
        public const string MouseDown = "mousedown";
        public const string MouseUp = "mouseup";
        /// <summary>
        /// The on-prefixed names are separate strings from the bare ones: OnChange is onchange,
        /// while Change is change.
        /// </summary>
        public const string OnChange = "onchange";
        public const string OnClick = "onclick";
        public const string OnContextMenu = "oncontextmenu";
        public const string OnKeyPress = "onkeypress";
        public const string OnMouseDown = "onmousedown";
        public const string Paste = "paste";
    }
}
