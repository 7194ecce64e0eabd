/*
 * Abstract base for hotkey rows built around one button. It owns a ButtonViewController whose id
 * is ElementId plus a fixed suffix, and it runs each lifecycle step for that button after the
 * matching base step. The Click handler is attached in SubscribeEvents and detached in
 * UnsubscribeEvents.
 */
namespace 겱;

using System;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using 걤;

internal abstract class ButtonCustomHotkeyController : CustomHotkeyItemViewController
{

    protected readonly ButtonViewController _ButtonViewController;

    protected ButtonCustomHotkeyController(IHtmlBindable bindedObject, CustomHotkeyInformation customHotkeyInformation, string elementId = default) : base(bindedObject, customHotkeyInformation, j.ll.걬겘(), elementId)
    {
        _ButtonViewController = new ButtonViewController(bindedObject, ElementId + j.ll.겺걄());
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        _ButtonViewController.Initialize();

        BindedObject.UpdateHtml(ElementId, HtmlAction.AddClass, j.ll.겺걨());
    }

    protected override void OnPopulate()
    {
        base.OnPopulate();
        _ButtonViewController.Populate();
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
        _ButtonViewController.Click += this.OnButtonClick;
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
        _ButtonViewController.Click -= this.OnButtonClick;
    }

    public override void Dispose()
    {
        base.Dispose();
        _ButtonViewController.Dispose();
    }

    /// <summary>
    /// Virtual with an empty body, so subclasses without click behaviour need no override; Click is
    /// already wired to this method, so overrides receive clicks without subscribing.
    /// </summary>
    protected virtual void OnButtonClick(object sender, EventArgs e)
    {

    }
}
