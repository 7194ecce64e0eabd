/*
 * Binds a labelled text input in the HTML view to the Text property. User edits arrive through
 * TextChanged, which sets Text; like any programmatic assignment, this pushes the value back to
 * the input and raises the value-changed notification. triggerOnInput chooses the event that
 * reports edits. SubscribeEvents and UnsubscribeEvents must register the same event and handler
 * pairs.
 */
using System;
using TradingPlatform.BusinessLayer.DataBinding;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers;

public class TextBoxViewController : ViewController
{
    private string label;
    private string text;
    private readonly bool triggerOnInput;

    [Bindable("label")]
    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            // SetValue returns false when the label is unchanged, and then no HTML update is sent.
            if (!SetValue(ref label, value, null, j.ll.걤겂()))
            {
                return;
            }

            BindedObject.UpdateHtml(LabelId, HtmlAction.SetInnerHtml, label);
        }
    }

    [Bindable("text")]
    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Only a changed value is written to the input and reported through OnValueChanged.
            if (SetValue(ref text, value, null, j.ll.걧()))
            {
                BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, text);
                OnValueChanged();
            }
        }
    }
    public event Action OnTextChanged;
    public TextBoxViewController(IHtmlBindable bindedObject, string elementId, bool triggerOnInput = false)
        : base(bindedObject, elementId)
    {
        this.triggerOnInput = triggerOnInput;
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Points the label's for attribute at the input element, which links the two.
        BindedObject.UpdateHtml(LabelId, HtmlAction.SetAttributeFor, ValueId);
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        BindedObject.UpdateHtml(ValueId, HtmlAction.SetValueString, Text);
    }

    protected override void SubscribeEvents()
    {
        // triggerOnInput picks the event that reports edits, and UnsubscribeEvents repeats the
        // same choice so removal matches. Of the other three events, one selects the whole text
        // and two go to a handler that does nothing.
        BindedObject.AddEventHandler(ValueId, triggerOnInput ? j.ll.겕겈() : j.ll.겕겺(), new JavaScriptHandler(TextChanged), addPrefix: true);
        BindedObject.AddEventHandler(ValueId, j.ll.겕걁(), new JavaScriptHandler(this.SelectAllText), addPrefix: true);
        BindedObject.AddEventHandler(ValueId, j.ll.겕걵(), new JavaScriptHandler(this.OnIgnoredEvent), addPrefix: true);
        BindedObject.AddEventHandler(ValueId, j.ll.걺걤(), new JavaScriptHandler(this.OnIgnoredEvent), addPrefix: true);
    }

    private void SelectAllText(string elementId, object args)
    {
        BindedObject.UpdateHtml(ValueId, HtmlAction.SetSelectAll);
    }

    protected override void UnsubscribeEvents()
    {
        BindedObject.RemoveEventHandler(ValueId, triggerOnInput ? j.ll.겕겈() : j.ll.겕겺(), new JavaScriptHandler(TextChanged));
        BindedObject.RemoveEventHandler(ValueId, j.ll.겕걁(), new JavaScriptHandler(this.SelectAllText));
        BindedObject.RemoveEventHandler(ValueId, j.ll.겕걵(), new JavaScriptHandler(this.OnIgnoredEvent));
        BindedObject.RemoveEventHandler(ValueId, j.ll.걺걤(), new JavaScriptHandler(this.OnIgnoredEvent));
    }

    private void OnIgnoredEvent(string elementId, object args)
    {
    }

    protected override void UpdateEnability()
    {
        base.UpdateEnability();
        // The disabled flag is the negation of Enabled as a string; e.g. Enabled false sends
        // "True".
        BindedObject.UpdateHtml(ValueId, HtmlAction.SetDisabled, (!base.Enabled).ToString());
    }

    protected void TextChanged(string elementId, object args)
    {
        // Non-string arguments are ignored. OnTextChanged fires for every string argument, even
        // when Text was already equal and no value-changed notification went out.
        if (args is string text)
        {
            Text = text;
            OnTextChanged?.Invoke();
        }
    }
}
