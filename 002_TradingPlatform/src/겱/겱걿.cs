using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace 겱
{
    /// <summary>
    /// Row of an alert action that has no editor of its own: only the base row (action type,
    /// execution variant, enable box, remove button) is shown.
    /// </summary>
    internal class 겱걿 : ActionBaseTemplateViewController
    {
        private const string TemplateName = "alert_action";

        public 겱걿(IHtmlBindable bindedObject, TableAlertActionCodes actionType, ActionWrapper actionWrapper, string parentId = null)
            : base(bindedObject, TemplateName, actionType, actionWrapper, parentId)
        {
        }
    }
}
