namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
    using TradingPlatform.PresentationLayer.Renderers.Table;
    /// <summary>
    /// Edits a table alert action that sends its message through Telegram: the message's text, as
    /// for a plain message action.
    /// </summary>
    public class TelegramMessageActionTemplateViewController : MessageActionTemplateViewController
    {
        public TelegramMessageActionTemplateViewController(IHtmlBindable bindedObject, TableAlertActionCodes actionType, ActionWrapper actionWrapper, string parentId = null)
            : base(bindedObject, actionType, actionWrapper, parentId)
        {
        }
    }
}
