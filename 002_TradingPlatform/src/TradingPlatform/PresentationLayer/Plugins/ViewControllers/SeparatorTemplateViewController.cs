/*
 * Renders a separator with an optional caption and a line. Text and LineVisible touch the HTML
 * only when their value changes. The caption is re-rendered on populate and on every Localize
 * call, so a language change refreshes it.
 */
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class SeparatorTemplateViewController : TemplateViewController
{
    private readonly string key;
    private string text;
    private readonly string textContainerId;
    private readonly string lineId;
    private bool lineVisible = true;

    public string Key => key;

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            if (!(text == value))
            {
                text = value;
                this.UpdateText();
            }
        }
    }

    public bool LineVisible
    {
        get
        {
            return lineVisible;
        }
        set
        {
            if (value != lineVisible)
            {
                lineVisible = value;
                // The flag is sent in its string form, "True" or "False".
                BindedObject.UpdateHtml(lineId, HtmlAction.SetVisible, value.ToString());
            }
        }
    }

    public SeparatorTemplateViewController(IHtmlBindable bindedObject, string key)
        : base(bindedObject, j.ll.걮걍(), null)
    {
        this.key = key;
        textContainerId = ElementId + j.ll.걮걆();
        lineId = ElementId + j.ll.걮겉();
        // Visibility changes apply to the whole separator element.
        VisibilityElementId = ElementId;
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        this.UpdateText();
    }

    public override void Localize()
    {
        base.Localize();
        this.UpdateText();
    }

    private void UpdateText()
    {
        // A null or empty Text hides the caption container and skips the label write. Otherwise
        // Text is passed through loc._ before it is shown.
        bool hasText = !string.IsNullOrEmpty(Text);
        BindedObject.UpdateHtml(textContainerId, HtmlAction.SetVisible, hasText.ToString());
        if (hasText)
        {
            BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, TradingPlatform.BusinessLayer.loc._(Text, null, j.ll.걮겮()));
        }
    }
}
