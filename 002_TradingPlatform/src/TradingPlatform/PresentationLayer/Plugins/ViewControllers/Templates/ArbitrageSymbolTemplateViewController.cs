/*
 * Edits one arbitrage symbol entry through a symbol lookup, an account lookup, a selection check
 * box, a commission field and a remove button. Initialization inserts the sub-templates and sets
 * up the child controls, populate copies the entry's values into them, and each control change
 * writes back into the entry. Symbol and account changes and the remove click are reported through
 * events, while commission and selection changes only update the entry. The remove button does not
 * remove anything itself; the owner decides what to do on RemoveClicked.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.Templates
{
  class ArbitrageSymbolTemplateViewController : TemplateViewController
  {
    private ArbitrageSymbol arbitrageSymbol;
    private readonly SymbolLookupViewController symbolLookup;
    private readonly AccountLookupViewController accountLookup;
    private readonly CheckBoxViewController selectedCheckBox;
    private readonly NumericViewController commissionNumeric;
    private readonly ButtonViewController removeButton;

    public ArbitrageSymbol ArbitrageSymbol
    {
      get => arbitrageSymbol;
      private set => arbitrageSymbol = value;
    }

    public event Action<ArbitrageSymbolTemplateViewController> RemoveClicked;

    public event Action<ArbitrageSymbolTemplateViewController> SymbolChanged;

    public event Action<ArbitrageSymbolTemplateViewController> AccountChanged;

    public ArbitrageSymbolTemplateViewController(
      IHtmlBindable bindedObject,
      ArbitrageSymbol symbol,
      string elementId = null)
      : base(bindedObject, j.ll.걮걛(), elementId)
    {
      ArbitrageSymbol = symbol;
      symbolLookup = new SymbolLookupViewController(bindedObject, ElementId + j.ll.걮걅());
      accountLookup = new AccountLookupViewController(bindedObject, ElementId + j.ll.걮겑());
      selectedCheckBox = new CheckBoxViewController(bindedObject, ElementId + j.ll.걮갿());
      commissionNumeric = new NumericViewController(bindedObject, ElementId + j.ll.걮걐());
      removeButton = new ButtonViewController(bindedObject, ElementId + j.ll.겕게());
    }

    protected override void OnInitialize()
    {
      base.OnInitialize();
      // Each insert goes at the start of this element, so the three parts end up in reverse order
      // of insertion, with the last one inserted appearing first.
      BindedObject.InsertTemplate(j.ll.걮겟(), ElementId + j.ll.걮겑(), ElementId, HtmlInsertPosition.AfterBegin);
      BindedObject.InsertTemplate(j.ll.걮겼(), ElementId + j.ll.걮걅(), ElementId, HtmlInsertPosition.AfterBegin);
      BindedObject.InsertTemplate(j.ll.걮걣(), ElementId + j.ll.걮갿(), ElementId, HtmlInsertPosition.AfterBegin);
      // Children are initialized only after their sub-templates exist in the page.
      symbolLookup?.Initialize();
      accountLookup?.Initialize();
      selectedCheckBox?.Initialize();
      commissionNumeric?.Initialize();
      removeButton?.Initialize();
      // Commission is limited to 0 through 100, in steps of 0.01 with two decimals.
      commissionNumeric.Minimum = 0M;
      commissionNumeric.Maximum = 100M;
      commissionNumeric.DecimalPlaces = 2;
      commissionNumeric.Increment = 0.01M;
    }

    public override ValidateResult IsValid()
    {
      // An entry without a symbol fails validation before the base checks run.
      return ArbitrageSymbol.Symbol == null ? ValidateResult.NotValid(j.ll.걮걂()) : base.IsValid();
    }

    protected override void OnPopulate()
    {
      base.OnPopulate();
      // Values are set before the children populate. The double commission is converted to decimal
      // for the field and back to double on change.
      commissionNumeric.Value = (Decimal)ArbitrageSymbol.Commission;
      symbolLookup.SelectedSymbol = ArbitrageSymbol.Symbol;
      accountLookup.SelectedAccount = ArbitrageSymbol.Account;
      selectedCheckBox.Checked = ArbitrageSymbol.IsSelected;
      symbolLookup?.Populate();
      selectedCheckBox?.Populate();
      accountLookup?.Populate();
      commissionNumeric?.Populate();
      removeButton?.Populate();
    }

    protected override void SubscribeEvents()
    {
      base.SubscribeEvents();
      removeButton.Click += OnRemoveButtonClick;
      symbolLookup.ValueChanged += OnSymbolLookupValueChanged;
      accountLookup.ValueChanged += OnAccountLookupValueChanged;
      commissionNumeric.ValueChanged += OnCommissionValueChanged;
      selectedCheckBox.ValueChanged += OnSelectedValueChanged;
    }

    protected override void UnsubscribeEvents()
    {
      base.UnsubscribeEvents();
      removeButton.Click -= OnRemoveButtonClick;
      symbolLookup.ValueChanged -= OnSymbolLookupValueChanged;
      accountLookup.ValueChanged -= OnAccountLookupValueChanged;
      commissionNumeric.ValueChanged -= OnCommissionValueChanged;
      selectedCheckBox.ValueChanged -= OnSelectedValueChanged;
    }

    public override void Dispose()
    {
      base.Dispose();
      // After the base cleanup, the entry's own element is removed from the page and then the
      // child controllers are disposed.
      BindedObject.UpdateHtml(ElementId, HtmlAction.RemoveElement, null);
      symbolLookup?.Dispose();
      accountLookup?.Dispose();
      selectedCheckBox?.Dispose();
      commissionNumeric?.Dispose();
      removeButton?.Dispose();
    }

    private void OnRemoveButtonClick(object sender, EventArgs e)
    {
      // The delegate is copied to a local so the null check and the call see the same handlers.
      Action<ArbitrageSymbolTemplateViewController> action = RemoveClicked;
      if (action == null)
        return;
      action(this);
    }

    private void OnAccountLookupValueChanged(ViewController sender)
    {
      // As with the symbol below, the entry is updated before the event fires, so handlers read
      // the new account from ArbitrageSymbol.
      ArbitrageSymbol.Account = accountLookup.SelectedAccount;
      Action<ArbitrageSymbolTemplateViewController> action = AccountChanged;
      if (action == null)
        return;
      action(this);
    }

    private void OnSymbolLookupValueChanged(ViewController sender)
    {
      ArbitrageSymbol.Symbol = symbolLookup.SelectedSymbol;
      Action<ArbitrageSymbolTemplateViewController> action = SymbolChanged;
      if (action == null)
        return;
      action(this);
    }

    private void OnCommissionValueChanged(ViewController sender) => ArbitrageSymbol.Commission = (double)commissionNumeric.Value;

    private void OnSelectedValueChanged(ViewController sender) => ArbitrageSymbol.IsSelected = selectedCheckBox.Checked;
  }
}
