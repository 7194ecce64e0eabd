/*
 * Shows a linking state in a window's browser header by changing CSS classes on the element whose
 * id is given at construction. It first clears every class in LinkState.States and then adds the
 * requested one.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Helper class to work with Plugin Link Mechanism.
    /// </summary>
    public class DefaultLinkingViewController : ILinkingStateViewControler
    {
        private string headerId;
        private INativeWindow nativeWindow = null;

        public DefaultLinkingViewController(INativeWindow window, string HeaderId)
        {
            headerId = HeaderId;
            nativeWindow = window;
        }

        public void ProcessLinkingView(string state)
        {
            foreach (string statusButtonClassNames in LinkState.States)
            {
                // When Browser is null, the removals and the addition are all skipped without
                // error; nativeWindow itself is not null-checked.
                nativeWindow.Browser?.UpdateHtml(headerId, HtmlAction.RemoveClass, statusButtonClassNames);
            }

            // This runs after the removals, so a state that is also listed in LinkState.States
            // still ends up present.
            nativeWindow.Browser?.UpdateHtml(headerId, HtmlAction.AddClass, state);
        }
    }
}
