/*
 * Base class for editors of a single SettingItem, plus a factory that picks the concrete editor
 * for a setting's type. CreateController tries an optional custom factory first, falls back to a
 * switch over SettingItemType, then initializes the result and sets its BindingContext to the
 * setting. The base keeps the setting, repopulates when the setting raises Updated, localizes the
 * label and tooltip, and shows or hides its element according to Visible. Settings with
 * UseEnabilityToggler get an extra checkbox whose label and css class are bound, and whose changes
 * raise ValueChanged.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.SettingItemViewControllers;
using TimeZone = TradingPlatform.BusinessLayer.TimeZone;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
  public abstract class SettingItemViewController : TemplateViewController
  {
    private SettingItem settingItem;
    /// <summary>
    /// Kept so Localize can apply the toggle label again after the language changes.
    /// </summary>
    protected Binding LabelBinding;
    /// <summary>
    /// Exists only when the setting uses an enability toggler; every use below checks it for null.
    /// </summary>
    private CheckBoxViewController _enabledToggle;

    public SettingItem SettingItem
    {
      get => this.settingItem;
      private set => this.settingItem = value;
    }

    /// <summary>
    /// The setting's text, as the editor's label shows it.
    /// </summary>
    public string Text => this.settingItem?.Text;

    public static SettingItemViewController CreateController(
      IHtmlBindable bindedObject,
      SettingItem settingItem,
      string parentId = null,
      ViewControllerFactory customFactory = null)
    {
      SettingItemViewController itemViewController = null;
      // The custom factory gets the first chance for any type; if it returns null, the built-in
      // switch runs.
      if (customFactory != null)
        itemViewController = customFactory(bindedObject, settingItem, parentId);
      if (itemViewController == null)
      {
        SettingItemViewController viewController;
        // Each case builds the editor for one SettingItemType; a type without a case throws
        // InvalidOperationException.
        switch (settingItem.Type)
        {
          case SettingItemType.Label:
            viewController = new SettingItemTextViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Boolean:
            viewController = new SettingItemBooleanViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.CheckList:
            viewController = new SettingItemCheckListViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.ColorCombo:
            viewController = new SettingItemIndicatorColorsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.PairColor:
            viewController = new Plugins___ClassBuilder.Itemcontrols.SettingItemPairColorViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Integer:
            viewController = new SettingItemNumberViewController<int>(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Double:
            viewController = new SettingItemNumberViewController<double>(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Long:
            viewController = new SettingItemNumberViewController<long>(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.SessionTime:
            viewController = new SettingItemSessionTimeViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.SmallString:
            // Both string editors are the same class and differ only in the prompt text passed in.
            viewController = new SettingItemStringViewController(bindedObject, settingItem, "Single line of text:", parentId);
            break;
          case SettingItemType.LargeString:
            viewController = new SettingItemStringViewController(bindedObject, settingItem, "Multiple lines of text:", parentId);
            break;
          case SettingItemType.Selector:
            viewController = new SettingItemSelectorViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.RadioList:
            viewController = new SettingItemRadioViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.RadioListLocalized:
            viewController = new SettingItemRadioLocalizedViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.SelectorLocalized:
            viewController = new SettingItemSelectorLocalizedViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.ScriptContainer:
            viewController = new SettingItemScriptContainerViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.DateTime:
            viewController = new SettingItemDateTimeViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Alert:
            viewController = new SettingItemAlertViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.AlertCondition:
            viewController = new SettingItemConditionViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.MarginType:
            viewController = new SettingItemMarginTypeViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.StrokeStyle:
            viewController = new SettingItemStrokeStyleViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.AlertData:
            viewController = new SettingItemAlertDataViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Color:
            // The color editor is created without the parentId argument.
            viewController = new SettingItemColorViewController(bindedObject, settingItem);
            break;
          case SettingItemType.FibonacciLevels:
            viewController = new SettingItemFibonacciLevelsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Symbol:
            viewController = new SettingItemSymbolViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Account:
            viewController = new SettingItemAccountViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.IndicatorSource:
            viewController = new SettingItemIndicatorSourceViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.LineOptions:
            viewController = new SettingItemLineOptionsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.TimeZone:
            viewController = new SettingItemTimeZoneViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.FibonacciLevelsLocalized:
            viewController = new SettingItemFibonacciLevelOptionsViewController(bindedObject, settingItem, parentId, "Fibonacci Levels:");
            break;
          case SettingItemType.FibonacciLevelsIxvevio:
            viewController = new SettingItemIxvevioFibonacciLevelOptionsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Point:
            viewController = new SettingItemPointViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.DrawingTimeFrameVisibility:
            viewController = new SettingItemDrawingTimeFrameVisibilityViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.BooleanLocalized:
            viewController = new SettingItemBooleanLocalizedViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.OAuth:
            viewController = new SettingItemOAuthViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.PanelPosition:
            viewController = new SettingItemPanelPositionViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.ClusterColoringLevels:
            viewController = new SettingItemClusterColoringLevelsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.HistoryPeriod:
            viewController = new SettingItemHistoryIntervalViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.PriceLevels:
            viewController = new SettingItemPriceLevelsViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Session:
            viewController = new SettingItemTradingSessionViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.TimeInTrade:
            viewController = new SettingItemSessionViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Group:
            viewController = new SettingItemGroupViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Font:
            viewController = new SettingItemFontViewController(bindedObject, settingItem, parentId);
            break;
          case SettingItemType.Custom:
            // Custom types have no built-in editor: with a factory it is called a second time, and
            // without one creation throws.
            if (customFactory == null)
              throw new InvalidOperationException("Unable to create controller for setting item");
            viewController = customFactory(bindedObject, settingItem, parentId);
            break;
          default:
            throw new InvalidOperationException("Unable to create controller for setting item");
        }
        itemViewController = viewController;
      }
      // Reached only when the factory returns null for a Custom setting; the caller then gets null
      // instead of an editor.
      if (itemViewController == null)
        return null;
      // The editor is initialized and then given the setting as BindingContext; it is not
      // populated here.
      itemViewController.Initialize();
      itemViewController.BindingContext = settingItem;
      return itemViewController;
    }

    protected SettingItemViewController(
      IHtmlBindable bindedObject,
      SettingItem settingItem,
      string templateName,
      string parentId = null)
      : base(bindedObject, templateName, parentId)
    {
      this.SettingItem = settingItem;
      // Without the toggler flag no checkbox is created, so the toggle bindings, handlers and
      // extra HTML class are all skipped.
      if (!this.SettingItem.UseEnabilityToggler)
        return;
      this._enabledToggle = new CheckBoxViewController(bindedObject, this.ElementId + SettingItemFontViewController.Checkbox);
    }

    protected override void BindContext()
    {
      base.BindContext();
      // The controller's own cssClass and tooltip bindings are applied right away; the toggle
      // bindings follow only when a toggle exists.
      this.Bind(this, "cssClass").ApplyValue();
      this.Bind(this, "tooltip").ApplyValue();
      if (this._enabledToggle == null)
        return;
      this.Bind(this._enabledToggle, SettingItemCloningPeriodViewController.visible, "cssClass").ApplyValue();
      // The toggle's Label is bound to "Value" through StringToLocalizedStringConverter, and the
      // binding is kept so Localize can apply it again.
      this.LabelBinding = this.Bind(this._enabledToggle, "Label", "Value").WithConvertor(new StringToLocalizedStringConverter()).ApplyValue();
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      // When a toggler is used, the element gets the class named by
      // SettingItemOAuthViewController.OAuthButton.
      if (this.SettingItem.UseEnabilityToggler)
        this.BindedObject.UpdateHtml(this.ElementId, HtmlAction.AddClass, SettingItemOAuthViewController.OAuthButton);
      this._enabledToggle?.Initialize();
    }

    protected override void OnPopulate()
    {
      base.OnPopulate();
      this._enabledToggle?.Populate();
    }

    protected override void SubscribeEvents()
    {
      // Any Updated event on the setting repopulates the whole editor, so subclasses have to cope
      // with OnPopulate running more than once.
      this.SettingItem.Updated += new SettingItemEventHandler(this.settingItem_Updated);
      if (this._enabledToggle == null)
        return;
      this._enabledToggle.ValueChanged += new ViewControllerValueChangedHandler(this._enabledToggle_ValueChanged);
    }

    protected override void UnsubscribeEvents()
    {
      this.SettingItem.Updated -= new SettingItemEventHandler(this.settingItem_Updated);
      if (this._enabledToggle == null)
        return;
      this._enabledToggle.ValueChanged -= new ViewControllerValueChangedHandler(this._enabledToggle_ValueChanged);
    }

    private void settingItem_Updated(SettingItem sender, SettingItemEventArgs e) => this.Populate();

    /// <summary>
    /// Toggle changes are reported as ValueChanged with a null sender.
    /// </summary>
    private void _enabledToggle_ValueChanged(ViewController sender) => this.OnValueChanged(null);

    public override void Localize()
    {
      base.Localize();
      // The label element, ElementId plus SettingItemStringViewController.SettingLabel, gets the
      // localized setting text; the tooltip changes only when a description exists, so a null
      // description keeps the previous tooltip.
      this.BindedObject.UpdateHtml(this.ElementId + SettingItemStringViewController.SettingLabel, HtmlAction.SetInnerHtml, loc._(this.SettingItem.Text));
      if (this.SettingItem?.Description != null)
        this.Tooltip = loc._(this.SettingItem.Description);
      this.LabelBinding?.ApplyValue();
    }

    public override void Dispose()
    {
      base.Dispose();
      this._enabledToggle?.Dispose();
      // After disposal SettingItem is null, so Text returns null.
      this.SettingItem = null;
    }

    protected override void UpdateVisibility()
    {
      base.UpdateVisibility();
      // Visible selects Show or Hide; the extra argument comes from
      // SettingItemAlertViewController.item.
      this.BindedObject.UpdateHtml(this.ElementId, this.Visible ? HtmlAction.Show : HtmlAction.Hide, SettingItemAlertViewController.item);
    }
  }
}
