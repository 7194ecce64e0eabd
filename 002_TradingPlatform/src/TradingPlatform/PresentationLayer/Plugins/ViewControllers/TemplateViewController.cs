namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public abstract partial class TemplateViewController : ViewController, ILocalizable
{
    private readonly string templateName;
    protected readonly string parentId;
    /// <summary>
    /// Static, so it is shared by every template controller in the process.
    /// </summary>
    private static long instanceCounter;

    protected string TemplateName => templateName;

    /// <summary>
    /// Key of the setting under which a table alert action stores its code (TableAlertAction.Settings).
    /// </summary>
    protected static string TypeId => j.ll.겊();

    protected virtual HtmlInsertPosition HtmlInsertPosition => HtmlInsertPosition.BeforeEnd;

    /// <summary>
    /// The template markup is inserted before base initialization so child elements exist when
    /// handlers are attached.
    /// </summary>
    protected override void OnInitialize()
    {
        BindedObject.InsertTemplate(TemplateName, ElementId, parentId, HtmlInsertPosition);
        base.OnInitialize();
    }

    public virtual void Localize()
    {
    }
}
