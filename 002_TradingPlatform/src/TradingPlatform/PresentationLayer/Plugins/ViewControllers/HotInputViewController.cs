/*
 * Drives a button-like HTML element whose caption lives in a child element with the control's id
 * plus "_main". Setting Title writes that caption and turns a highlight class on or off depending
 * on whether the caption equals DefaultTitle. When the enabled state changes, a disabled class
 * follows it after the base class has updated its own state.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class HotInputViewController : ButtonViewController
{
    private static string HighlightClass = "hotinputhighlight";

    private static string DisabledClass = "disabled";

    private string title;

    private string defaultTitle = "Set";

    private readonly string mainElementId;

    public string DefaultTitle
    {
        get { return defaultTitle; }
        set { defaultTitle = value; }
    }

    public string Title
    {
        get { return title; }
        set
        {
            if (!(title == value))
            {
                title = value;

                // The highlight class is on only while the caption equals DefaultTitle, for
                // example "Set". Changing DefaultTitle alone does not re-check it, because the
                // check runs only when Title changes.
                if (title == DefaultTitle)
                {
                    AddClass(HighlightClass);
                }
                else
                {
                    RemoveClass(HighlightClass);
                }

                base.BindedObject.UpdateHtml(MainElementId, HtmlAction.SetInnerHtml, title);
            }
        }
    }

    protected override string MainElementId => mainElementId;

    public HotInputViewController(IHtmlBindable bindedObject, string elementId)
        : base(bindedObject, elementId)
    {
        mainElementId = base.ElementId + "_main";
    }

    protected override void UpdateEnability()
    {
        base.UpdateEnability();
        if (base.Enabled)
        {
            RemoveClass(DisabledClass);
        }
        else
        {
            AddClass(DisabledClass);
        }
    }
}
