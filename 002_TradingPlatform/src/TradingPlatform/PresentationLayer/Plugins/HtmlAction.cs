/*
 * Lists what a view controller can ask the page to do to one element. The actions range from class
 * and attribute changes to showing, hiding, focusing and removing. The member chosen tells
 * UpdateHtml how to read the value passed with it.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// What IHtmlBindable.UpdateHtml does to an element with the value it is given.
    /// </summary>
    public enum HtmlAction
    {
        AddClass,
        AssignFunction,
        CallFocus,
        Close,
        Hide,
        InsertBefore,
        InvokeJs,
        Open,
        RemoveBefore,
        RemoveClass,
        /// <summary>
        /// ExpressionListViewController.Dispose sends this with an empty value after disposing its
        /// children.
        /// </summary>
        RemoveElement,
        SetAttributeFor,
        SetAttributeName,
        SetAttributePlaceHolder,
        SetAttributeStyle,
        SetAttributeStyleLeft,
        SetAttributeType,
        SetBackgroundColor,
        SetChecked,
        SetClass,
        SetDisabled,
        SetHidden,
        SetInnerHtml,
        SetSelectAll,
        SetTooltip,
        SetValueString,
        SetVisible,
        SetWidth,
        Show,
    }
}
