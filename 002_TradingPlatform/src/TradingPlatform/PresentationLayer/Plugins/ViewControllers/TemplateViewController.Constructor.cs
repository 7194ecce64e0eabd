namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public abstract partial class TemplateViewController
{
    /// <summary>
    /// The controller's element is a copy of the template that Initialize inserts under
    /// parentId; its id is the template name numbered by the instance counter, so every copy has
    /// ids of its own.
    /// </summary>
    protected TemplateViewController(IHtmlBindable bindedObject, string templateName, string parentId = null)
        : base(bindedObject, templateName + "_" + System.Threading.Interlocked.Increment(ref instanceCounter))
    {
        this.templateName = templateName;
        this.parentId = parentId;
    }
}
