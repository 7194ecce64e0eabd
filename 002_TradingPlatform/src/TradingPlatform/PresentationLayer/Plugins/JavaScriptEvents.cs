/*
 * String constants for event names, written in the on-prefixed form of HTML handler attributes.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class JavaScriptEvents
    {
        public const string ON_CLICK = "onclick";
        public const string ON_CHANGE = "onchange";
        public const string ON_INPUT = "oninput";
        public const string ON_FOCUS = "onfocus";
        public const string ON_MOUSE_DOWN = "onmousedown";
        public const string ON_MOUSE_MOVE = "onmousemove";
        /// <summary>
        /// The mouse wheel uses the standard onwheel name, not onmousewheel.
        /// </summary>
        public const string ON_MOUSE_WHEEL = "onwheel";
        public const string ON_DOUBLE_CLICK = "ondblclick";
        public const string ON_CONTEXT_MENU = "oncontextmenu";
        public const string ON_BLUR = "onblur";
        public const string ON_KEY_PRESS = "onkeypress";
        public const string ON_KEY_DOWN = "onkeydown";
        public const string ON_KEY_UP = "onkeyup";
        public const string ON_MOUSE_UP = "onmouseup";
        public const string ON_MOUSE_LEAVE = "onmouseleave";
        public const string ON_MOUSE_ENTER = "onmouseenter";
        /// <summary>
        /// onhold and oncustomevent are not standard DOM event names, unlike the constants above.
        /// </summary>
        public const string ON_HOLD = "onhold";
        public const string ON_CUSTOM_EVENT = "oncustomevent";
    }
}
