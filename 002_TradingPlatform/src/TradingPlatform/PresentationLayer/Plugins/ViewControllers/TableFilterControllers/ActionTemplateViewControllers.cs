/*
 * Holds the settings editors for table alert actions, each bound to an HTML view through
 * IHtmlBindable. Every controller builds child controls whose element ids are its own ElementId
 * plus a suffix. It initializes those children in OnInitialize and fills them from the inherited
 * settingsHolder in OnPopulate. When the user changes a control, the controller writes the new
 * value back into settingsHolder and then calls OnValueChanged. Handlers are attached in
 * SubscribeEvents and removed in UnsubscribeEvents, and the static GetSettingItems methods supply
 * the default settings lists that these keys are read from.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers;
using TradingPlatform.PresentationLayer.Renderers.Table;
using 겱;

namespace
   TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableAlertActions
{
   /// <summary>
   /// Reuses the cell-coloring controller's colors, column menu and storage, but always marks every
   /// column and hides the column picker, so the user picks only colors.
   /// </summary>
   internal class ColoringRowActionTemplateViewController : CloringCellActionTemplateViewController
   {
      public ColoringRowActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         List<ColumnBaseInformation> columns,
         string? parentId = null)
         : base(bindedObject, actionType, actionWrapper, columns, parentId)
      {
      }

      #region Override Methods

      protected override void OnPopulate()
      {
         base.OnPopulate();
         // Only the menu items change here; AplyFiltration is not called, so the stored column
         // list keeps whatever base.OnPopulate left in it. That may be the list read from
         // settings, or the first column written when none was checked.
         filterButton.filterMenu.Items.ForEach(a => a.IsChecked = true);
         // Runs after base.OnPopulate, which is what creates and fills the filter button, so the
         // button exists by the time it is hidden.
         filterButton.Hide();
      }

      #endregion

      #region Static Methods

      /// <summary>
      /// Hides the cell version's list through 'new': it has the same keys and the same two default
      /// colors, but the first integer is 9 instead of 4, the boolean defaults to true, and every
      /// item gets an extra 0 argument.
      /// </summary>
      public static new List<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>
         {
            new SettingItemInteger(j.ll.겊(), 9, 0),

            new SettingItemString(j.ll.걺걯(), string.Empty, 0),

            new SettingItemInteger(j.ll.걉걕(), System.Drawing.Color.FromArgb(33, 150, 243).ToArgb(), 0),

            new SettingItemInteger(j.ll.걳걑(), System.Drawing.Color.FromArgb(255, 241, 118).ToArgb(), 0),

            new SettingItemBoolean(j.ll.걳겖(), true, 0),
         };
      }

      #endregion
   }

   /// <summary>
   /// Has no controls or handlers of its own; apart from its class, it differs from
   /// PauseUpdateActionTemplateViewController only in the value of the integer setting in its list.
   /// </summary>
   internal class CloseTerminalActionTemplateViewController : 겱걿
   {
      public CloseTerminalActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         string? parentId = null)
         : base(bindedObject, actionType, actionWrapper, parentId)
      {
      }

      /// <summary>
      /// Each GetSettingItems in this document begins with an integer under the same key, with a
      /// different value per controller: 1, 2, 4, 9, 16 and 17. This one uses 16.
      /// </summary>
      internal static IList<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>()
               {
                  new SettingItemInteger(j.ll.겊(), 16, 0),
               };
      }
   }

   internal class PauseUpdateActionTemplateViewController : 겱걿
   {
      public PauseUpdateActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         string? parentId = null)
         : base(bindedObject, actionType, actionWrapper, parentId)
      {
      }

      internal static IList<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>()
               {
                  new SettingItemInteger(j.ll.겊(), 17, 0),
               };
      }
   }
   /// <summary>
   /// Adds nothing to the buy controller, so it uses the same element ids, quantity setting and
   /// repeat button; only the actionType passed to the constructor tells the two apart.
   /// </summary>
   internal class SellMarketOrderActionTemplateViewController
      : BuyMarketOrderActionTemplateViewController
   {
      public SellMarketOrderActionTemplateViewController(
        IHtmlBindable bindedObject,
        TableAlertActionCodes actionType,
        ActionWrapper actionWrapper,
        string? parentId = null)
        : base(bindedObject, actionType, actionWrapper, parentId)
      {
      }
   }
}
namespace
   TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableAlertActions
{
   /// <summary>
   /// Edits the order quantity for a market-order action and inherits the repeat toggle from
   /// RepeatableActionTemplateViewController.
   /// </summary>
   internal class BuyMarketOrderActionTemplateViewController : RepeatableActionTemplateViewController
   {
      private const string PlaceBuyMarketOrderId = "place_buy_market_order";
      private const string RequestQuantityKey = "Request_Quantity";
      private const string QuantityNumericId = "quantity_numeric";

      private NumericViewController quantityNumeric;
      public BuyMarketOrderActionTemplateViewController(
          IHtmlBindable bindedObject,
          TableAlertActionCodes actionId,
          ActionWrapper actionWrapper,
          string? parentId = null
          )
          : base(
            bindedObject,
            j.ll.걪겵(),
            actionId, actionWrapper, parentId)
      {
         // The numeric control is created here but bound and configured only in OnInitialize.
         quantityNumeric = new NumericViewController(BindedObject, ElementId + j.ll.걪걥());
      }

      #region Override Methods

      protected override void OnInitialize()
      {
         base.OnInitialize();
         quantityNumeric.Initialize();

         // The quantity setting is checked with a soft cast: if it is not a SettingItemDouble, the
         // control keeps its own Minimum, Increment and DecimalPlaces.
         if (settingsHolder.TryGetValue(j.ll.겵걖(), out SettingItem outparam))
         {
            var settingItemNumber = outparam as SettingItemDouble;
            if (settingItemNumber is not null)
            {
               quantityNumeric.Minimum = (decimal)settingItemNumber.Minimum;
               quantityNumeric.Increment = (decimal)settingItemNumber.Increment;
               quantityNumeric.DecimalPlaces = settingItemNumber.DecimalPlaces;
            }
         }

         // This handler is attached in OnInitialize rather than in SubscribeEvents, so
         // UnsubscribeEvents leaves it attached.
         quantityNumeric.ValueChanged += QuantityValueChanged;
      }

      protected override void OnPopulate()
      {
         base.OnPopulate();
         // Unlike OnInitialize, this uses a direct cast, so a quantity item of any type other than
         // SettingItemDouble throws InvalidCastException here.
         var outItem = (SettingItemDouble)settingsHolder[j.ll.겵걖()];

         // The boxed value is first unboxed to double and then converted to decimal; NaN, infinity
         // or a magnitude outside the decimal range makes that conversion throw OverflowException.
         quantityNumeric.Value = (decimal)(double)outItem.Value;
      }

      protected override void UpdateEnability()
      {
         // The child control is updated before the base class does its own enabling, so both
         // follow the same Enabled value.
         quantityNumeric.Enabled = Enabled;
         base.UpdateEnability();
      }

      #endregion Override Methods

      #region Event Handlers

      private void QuantityValueChanged(ViewController? _)
      {
         // Converts the decimal back to double for storage; a quantity of 2.5 typed in the control
         // is stored as 2.5.
         settingsHolder[j.ll.겵걖()].Value = (double)quantityNumeric.Value;
         OnValueChanged();
      }

      #endregion Event Handlers
   }

   /// <summary>
   /// Lets the user set up a full order request in a separate plugin, shows a summary of it in a
   /// label, and keeps the request in settingsHolder.
   /// </summary>
   internal class PlaceOrderActionTemplateViewController : RepeatableActionTemplateViewController
   {
      private readonly ButtonViewController orderButton;
      private readonly LabelViewController orderLabel;
      /// <summary>
      /// Stays null when the stored setting is not an OrderRequestParameters, for example when
      /// nothing has been saved yet.
      /// </summary>
      private OrderRequestParameters currentOrderRequest;

      public OrderRequestParameters CurrentOrderRequest
      {
         get => currentOrderRequest;
         // Writing through this setter also stores the request in settingsHolder; assigning to the
         // backing field, as the constructor does, does not.
         set
         {
            currentOrderRequest = value;
            settingsHolder[j.ll.겵걗()].Value = value;
         }
      }

      public PlaceOrderActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         List<ColumnBaseInformation> columns,
         string? parentId = null)
         : base(bindedObject, j.ll.걪갾(), actionType, actionWrapper, parentId)
      {
         orderButton = new ButtonViewController(BindedObject, ElementId + j.ll.걪걎());
         orderLabel = new LabelViewController(BindedObject, ElementId + j.ll.걪걌());
         // Loads the saved request without going through the setter, so constructing the
         // controller writes nothing to the settings.
         if (settingsHolder[j.ll.겵걗()].Value is OrderRequestParameters orderRequest)
         {
            currentOrderRequest = orderRequest;
         }
      }

      #region Override Methods

      protected override void OnInitialize()
      {
         base.OnInitialize();
         orderButton.Initialize();
         orderLabel.Initialize();
      }

      protected override void OnPopulate()
      {
         orderButton.Populate();
         orderLabel.Populate();
         // Called with false, so populating only re-resolves an existing symbol and account
         // through Core and never picks defaults.
         UpdateOrderRequest(false);
         base.OnPopulate();
      }

      protected override void SubscribeEvents()
      {
         base.SubscribeEvents();
         orderButton.Click += OrderButtonClick;
      }

      protected override void UnsubscribeEvents()
      {
         base.UnsubscribeEvents();
         orderButton.Click -= OrderButtonClick;
      }

      public override void Localize()
      {
         base.Localize();
         UpdateLabel();
         if (orderButton is not null)
         {
            orderButton.Tooltip = loc._(j.ll.걪겺(), null, j.ll.걪걪());
         }
      }

      #endregion

      #region Event Handlers

      private void OrderButtonClick(object? sender, EventArgs e)
      {
         // Defaults are filled only when the user opens the order editor, so that the plugin
         // starts from a usable symbol, account and order type.
         UpdateOrderRequest(true);
         // The plugin receives a clone, so its edits reach this controller only through the
         // OrderRequestChanged callback.
         Application.Instance.SendCommand(
            new ApplicationCommandOpenPlugin()
            {
               Name = j.ll.걩걨(),
               Parameters = new PluginParameters()
                  .Add(j.ll.걩겒(), CurrentOrderRequest.Clone())
                  .Add(j.ll.걪걼(), new Action<OrderRequestParameters>(OrderRequestChanged)),
            });
      }

      private void OrderRequestChanged(OrderRequestParameters orderRequest)
      {
         // The work is queued with Task.Run, so the setter, the label update and the change
         // notification run on a thread-pool thread rather than on the caller's thread.
         Task.Run(() =>
         {
            if (orderRequest is not null)
            {
               // A null result leaves the current request unchanged, but the label is still
               // refreshed and the change is still raised.
               CurrentOrderRequest = orderRequest.Clone();
            }
            UpdateLabel();
            OnValueChanged(this);
         });
      }

      #endregion Event Handlers

      #region Private Methods

      private void UpdateLabel()
      {
         // A request with no symbol counts as empty and shows the localized placeholder text
         // instead of the request's Message.
         if (currentOrderRequest is null || currentOrderRequest.Symbol is null)
         {
            orderLabel.Text = loc._(j.ll.걪걭(), null, j.ll.걪걪());
            return;
         }
         orderLabel.Text = currentOrderRequest.Message;
      }

      /// <summary>
      /// Replaces the saved Symbol and Account with the objects Core.Instance returns for their
      /// CreateInfo; these are assigned onto the request itself, not through the
      /// CurrentOrderRequest setter.
      /// </summary>
      private void UpdateOrderRequest(bool fillDefaults)
      {
         if (CurrentOrderRequest.Symbol is not null)
            CurrentOrderRequest.Symbol = Core.Instance.GetSymbol(CurrentOrderRequest.Symbol.CreateInfo());

         if (CurrentOrderRequest.Account is not null)
            CurrentOrderRequest.Account = Core.Instance.GetAccount(CurrentOrderRequest.Account.CreateInfo());

         // Each default depends on the one before it: with no symbols in Core.Instance.Symbols,
         // the symbol stays null, so the account and order type are left unset too.
         if (fillDefaults)
         {
            if (CurrentOrderRequest.Symbol is null)
               CurrentOrderRequest.Symbol = Core.Instance.Symbols.FirstOrDefault();

            if (CurrentOrderRequest.Account is null && CurrentOrderRequest.Symbol is not null)
               CurrentOrderRequest.Account = CurrentOrderRequest.Symbol.GetDefaultAccount(null);

            // Picks the first order type the symbol allows for OrderTypeUsage.Order, and only when
            // no type id is set yet.
            if (string.IsNullOrEmpty(CurrentOrderRequest.OrderTypeId) && CurrentOrderRequest.Symbol is not null)
               CurrentOrderRequest.OrderTypeId = CurrentOrderRequest.Symbol.GetAlowedOrderTypes(OrderTypeUsage.Order).FirstOrDefault()?.Id;
         }
      }

      #endregion
   }
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
   public class CloringCellActionTemplateViewController : ActionBaseTemplateViewController
   {
      #region Protected Class
      /// <summary>
      /// A filter-menu button whose status text counts the checked columns and whose main element
      /// is its own ElementId.
      /// </summary>
      protected class ColumnFilterButtonViewController : SymbolsLookupPlugin.ViewControllers.FilterButtonViewController
      {
         protected override string MainElementId => ElementId;

         public ColumnFilterButtonViewController(
            IHtmlBindable bindedObject,
            string elementId) : base(bindedObject, elementId)
         {
         }

         public override void UpdateFilterStatus()
         {
            int currentCount = filterMenu.Items.Where(a => a.IsChecked).Count();
            int totalCount = filterMenu.Items.Count;

            // Builds the text from the checked count and the total count with fixed strings after
            // each; for example, 2 of 5 columns checked gives "2", the first string, "5", then the
            // second string.
            string nameSymbol = $"{currentCount}{j.ll.걩걝()}{totalCount}{j.ll.걪걬()}";

            BindedObject.UpdateHtml(ValueId, HtmlAction.SetInnerHtml, nameSymbol);
         }

         /// <summary>
         /// Writes a fixed style string to the button's main element;
         /// ColoringRowActionTemplateViewController calls this once populating is finished.
         /// </summary>
         public void Hide()
            => BindedObject.UpdateHtml(MainElementId, HtmlAction.SetAttributeStyle, j.ll.걪걮());
      }
      #endregion
      #region Constructors
      /// <summary>
      /// Stores colors and a column selection for a cell-coloring action; the columns list sets the
      /// menu order, and stored column positions refer to positions in that list.
      /// </summary>
      public CloringCellActionTemplateViewController(
          IHtmlBindable bindedObject,
          TableAlertActionCodes actionType,
          ActionWrapper actionWrapper,
          List<ColumnBaseInformation> columns,
          string? parentId = null)
          : base(bindedObject, j.ll.걎걻(), actionType, actionWrapper, parentId)
      {
         color1ButtonViewController = new ColorPickerViewController(BindedObject, ElementId + j.ll.갾걸());
         color2ButtonViewController = new ColorPickerViewController(BindedObject, ElementId + j.ll.갾걜());

         // The menu stays empty until OnPopulate adds one item per column.
         filterButton = new ColumnFilterButtonViewController(BindedObject, ElementId + j.ll.걎겈());
         this.columns = columns;
      }
      #endregion

      #region Override Methods

      protected override void OnInitialize()
      {
         base.OnInitialize();
         color1ButtonViewController.Initialize();
         color2ButtonViewController.Initialize();
         filterButton.Initialize();

         IsColoring = true;
      }

      protected override void OnPopulate()
      {
         base.OnPopulate();
         filterButton.Populate();

         color1ButtonViewController.Populate();
         color2ButtonViewController.Populate();

         color1ButtonViewController.Text = j.ll.걧();
         color2ButtonViewController.Text = j.ll.것();

         var outItem2 = settingsHolder[j.ll.걉걕()].Value;
         // The setting holds a packed ARGB integer; the default built from 33, 150, 243 has alpha
         // 255, so it is stored as 0xFF2196F3, which is -14575885 as an int.
         var color2 = Color.FromArgb((int)outItem2);
         // A stored 0 equals the fully transparent black built here, so it is shown as
         // Color.Empty.
         if (color2 == Color.FromArgb(0, 0, 0, 0))
            color2 = System.Drawing.Color.Empty;
         color2ButtonViewController.Color = color2;

         var outItem1 = settingsHolder[j.ll.걳걑()].Value;
         var color1 = Color.FromArgb((int)outItem1);
         if (color1 == Color.FromArgb(0, 0, 0, 0))
            color1 = System.Drawing.Color.Empty;
         color1ButtonViewController.Color = color1;

         // The column choice is stored as a list of column positions, each followed by the
         // separator AplyFiltration writes (FillAction writes commas), for example "0,2," for the
         // first and third columns; empty entries from the trailing separator are dropped, and a
         // non-numeric entry makes int.Parse throw.
         var indexes = settingsHolder[j.ll.걺걯()].Value.ToString()
            .Split(new[] { ",", j.ll.갽() }, StringSplitOptions.RemoveEmptyEntries)
            .Select(a => int.Parse(a)).ToList();

         // Tracks whether any stored position matched a column, so that the selection can be
         // repaired below.
         bool atLeastOneColumnIsChecked = false;

         foreach (var item in columns)
         {
            // IndexOf gives the position of the first entry equal to this item, which is the same
            // position that AplyFiltration looks up by name.
            var index = columns.IndexOf(item);

            var SelectedIndex = indexes.Contains(index);

            TableStringFilterMenuItem stringFilterItem = new TableStringFilterMenuItem
            {
               Key = item.Name,
               IsChecked = SelectedIndex
            };
            filterButton.filterMenu.Items.Add(stringFilterItem);

            if (stringFilterItem.IsChecked)
               atLeastOneColumnIsChecked = true;
         }

         // An empty or unmatched stored list checks the first column and saves it at once; for
         // example, a stored "" becomes the first column's position 0 followed by the separator,
         // and OnValueChanged is raised.
         if (!atLeastOneColumnIsChecked && filterButton.filterMenu.Items.Any())
         {
            filterButton.filterMenu.Items.First().IsChecked = true;
            AplyFiltration();
         }

         filterButton.UpdateFilterStatus();
      }

      protected override void SubscribeEvents()
      {
         base.SubscribeEvents();
         color1ButtonViewController.ValueChanged += SelectedColor1Changed;
         color2ButtonViewController.ValueChanged += SelectedColor2Changed;
         filterButton.AplyFiltration += AplyFiltration;
      }

      protected override void UnsubscribeEvents()
      {
         base.UnsubscribeEvents();
         color1ButtonViewController.ValueChanged -= SelectedColor1Changed;
         color2ButtonViewController.ValueChanged -= SelectedColor2Changed;
         filterButton.AplyFiltration -= AplyFiltration;
      }

      public override void Dispose()
      {
         color1ButtonViewController.Dispose();
         color2ButtonViewController.Dispose();
         filterButton.Dispose();
         base.Dispose();
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Rebuilds the stored column list from the checked menu items, in menu order, each position
      /// followed by the separator that OnPopulate splits on.
      /// </summary>
      private void AplyFiltration()
      {
         StringBuilder strBuilder = new();

         foreach (var item in filterButton.filterMenu.Items)
         {
            if (item.IsChecked)
            {
               // FindIndex returns -1 when no column has this name; "-1" is then stored, and on
               // the next populate it matches no column.
               var indexcolumn = columns.FindIndex(a => a.Name == item.Key);
               strBuilder.Append(indexcolumn.ToString() + j.ll.갽());
            }
         }

         settingsHolder[j.ll.걺걯()].Value = strBuilder.ToString();
         OnValueChanged();
      }

      /// <summary>
      /// Both color handlers store ToArgb, the same packed form that OnPopulate reads back with
      /// Color.FromArgb.
      /// </summary>
      private void SelectedColor1Changed(ViewController? sender)
      {
         settingsHolder[j.ll.걳걑()].Value = color1ButtonViewController.Color.ToArgb();
         OnValueChanged();
      }

      private void SelectedColor2Changed(ViewController? sender)
      {
         settingsHolder[j.ll.걉걕()].Value = color2ButtonViewController.Color.ToArgb();
         OnValueChanged();
      }

      #endregion Event Handlers
      #region Static Methods

      /// <summary>
      /// Supplies the default settings that OnPopulate reads: the column list starts empty, so the
      /// first populate checks and saves the first column.
      /// </summary>
      public static List<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>
         {
            new SettingItemInteger(j.ll.겊(), 4),

            new SettingItemString(j.ll.걺걯(), string.Empty),

            new SettingItemInteger(j.ll.걉걕(), System.Drawing.Color.FromArgb(33, 150, 243).ToArgb()),

            new SettingItemInteger(j.ll.걳걑(), System.Drawing.Color.FromArgb(255, 241, 118).ToArgb()),

            new SettingItemBoolean(j.ll.걳겖(), false),
         };
      }
      #endregion
      #region Fiels
      private const string AlertColoringId = "alert_coloring";
      private const string Color1Id = "color1";
      private const string Color2Id = "color2";
      private const string ColumnsId = "columns";
      private ColorPickerViewController color1ButtonViewController = default!;
      private ColorPickerViewController color2ButtonViewController = default!;
      protected ColumnFilterButtonViewController filterButton = default!;
      private readonly List<ColumnBaseInformation> columns;
      #endregion
   }
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableAlertActions
{
   /// <summary>
   /// Adds a toggle button that flips a boolean setting; the buy and place-order controllers
   /// inherit it.
   /// </summary>
   internal class RepeatableActionTemplateViewController : ActionBaseTemplateViewController
   {
      protected readonly ButtonViewController repeatButton;
      protected bool needRepeatAction;
      public bool NeedRepeatAction
      {
         get => needRepeatAction;
         set
         {
            needRepeatAction = value;
            settingsHolder[j.ll.걳걻()].Value = value;
         }
      }
      public RepeatableActionTemplateViewController(
         IHtmlBindable bindedObject,
         string actionName,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         string? parentId = null)
         : base(bindedObject, actionName, actionType, actionWrapper, parentId)
      {
         repeatButton = new ButtonViewController(BindedObject, ElementId + j.ll.걎걋());
         // Any stored value that is not a bool leaves the flag false, and the constructor writes
         // nothing back.
         if (settingsHolder[j.ll.걳걻()].Value is bool result)
         {
            needRepeatAction = result;
         }
      }

      #region Override Methods

      protected override void OnInitialize()
      {
         base.OnInitialize();
         repeatButton.Initialize();
      }

      protected override void OnPopulate()
      {
         base.OnPopulate();
         repeatButton.Populate();
         // Runs after the button is populated, so the button's Checked state shows the flag loaded
         // in the constructor.
         UpdateView();
      }
      public override void Localize()
      {
         base.Localize();
         if (repeatButton is not null)
         {
            repeatButton.Tooltip = loc._(j.ll.걎겫(), null, j.ll.걎걠());
         }
      }
      protected override void SubscribeEvents()
      {
         base.SubscribeEvents();
         repeatButton.Click += RepeatButtonClick;
      }

      protected override void UnsubscribeEvents()
      {
         base.UnsubscribeEvents();
         repeatButton.Click -= RepeatButtonClick;
      }
      /// <summary>
      /// Detaches the click handler before disposing the button, whether or not UnsubscribeEvents
      /// has already run.
      /// </summary>
      public override void Dispose()
      {
         if (repeatButton is not null)
         {
            repeatButton.Click -= RepeatButtonClick;
            repeatButton.Dispose();
         }
         base.Dispose();
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Going through the property flips the field and stores the new value in settingsHolder
      /// before the view and listeners are updated.
      /// </summary>
      private void RepeatButtonClick(object? sender, EventArgs e)
      {
         NeedRepeatAction = !NeedRepeatAction;
         UpdateView();
         OnValueChanged(this);
      }
      private void UpdateView()
      {
         repeatButton.Checked = NeedRepeatAction;
      }
      #endregion Event Handlers
   }
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
   /// <summary>
   /// Stores the path of a sound file for an alert action; the user picks it through the platform's
   /// open-file command.
   /// </summary>
   public class SoundActionTemplateViewController : ActionBaseTemplateViewController
   {
      #region Constructors
      public SoundActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         string? parentId = null)
         : base(bindedObject, j.ll.걎걧(), actionType, actionWrapper, parentId)
      {
         selectButton = new ButtonViewController(BindedObject, ElementId + j.ll.걎것());
         fileConfigInput = new HotInputViewController(BindedObject, ElementId + j.ll.걎겳());
      }
      #endregion
      #region Override Methods
      protected override void OnInitialize()
      {
         base.OnInitialize();
         selectButton.Initialize();
         fileConfigInput.Initialize();
         // DefaultTitle is set to the same string that OnPopulate and FileSelected show when no
         // path is stored.
         fileConfigInput.DefaultTitle = j.ll.걎겶();
      }
      protected override void SubscribeEvents()
      {
         base.SubscribeEvents();
         selectButton.Click += SelectFileClick;
         // Clicking the path field opens the same file picker as the select button.
         fileConfigInput.Click += SelectFileClick;
      }

      protected override void UnsubscribeEvents()
      {
         base.UnsubscribeEvents();
         selectButton.Click -= SelectFileClick;
         fileConfigInput.Click -= SelectFileClick;
      }
      protected override void OnPopulate()
      {
         base.OnPopulate();
         selectButton.Populate();
         fileConfigInput.Populate();

         // The stored path is shown as it is; an empty one shows the default title instead.
         var text = settingsHolder[j.ll.걳걿()].Value.ToString();
         fileConfigInput.Title = string.IsNullOrEmpty(text) ? j.ll.걎겶() : text;
      }

      public override void Dispose()
      {
         selectButton.Dispose();
         fileConfigInput.Dispose();
         base.Dispose();
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// The picker reports back through FileSelected, and only files with the one extension listed
      /// here can be chosen.
      /// </summary>
      private void SelectFileClick(object? sender, EventArgs e)
      {
         Application.Instance.SendCommand(
            new ApplicationCommandOpenFile()
            {
               Filter = j.ll.걎겠(),
               callBack = FileSelected,
               extensions = new List<string>() { j.ll.걮걼() },
            });
      }
      #endregion
      #region Static Methods
      /// <summary>
      /// The default path joins FilesHelper.SoundsFolder with a fixed file name.
      /// </summary>
      public static List<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>
            {
               new SettingItemInteger(j.ll.겊(), 2),
               new SettingItemString
               (
                  j.ll.걳걿(),
                  System.IO.Path.Combine
                  (
                     FilesHelper.SoundsFolder,
                     j.ll.걳걷()
                  )
               )
            };
      }
      #endregion
      #region Fields
      private const string AlertSoundId = "alert_sound";
      private const string SoundSelectorId = "soudSelector";
      private const string SelectFolderId = "selectfolder";
      private const string FilePathId = "filepath";
      private const string SoundPathKey = "SoundPath";
      private const string PathToFileText = "Path to file";
      private ButtonViewController selectButton;
      private HotInputViewController fileConfigInput;

      #endregion

      #region Private Methods
      private void FileSelected(string path)
      {
         if (string.IsNullOrEmpty(path))
         {
            fileConfigInput.Title = j.ll.걎겶();
         }
         else
         {
            fileConfigInput.Title = path;
         }
         // An empty path is still saved, so the next populate shows the default title again.
         settingsHolder[j.ll.걳걿()].Value = path;
         OnValueChanged();
      }
      #endregion
   }
}
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.TableFilterControllers
{
   public class MessageActionTemplateViewController : ActionBaseTemplateViewController
   {
      #region Constructors
      public MessageActionTemplateViewController(
         IHtmlBindable bindedObject,
         TableAlertActionCodes actionType,
         ActionWrapper actionWrapper,
         string? parentId = null)
         : base(bindedObject, j.ll.걎걇(), actionType, actionWrapper, parentId)
      {
         // The text box is bound under ElementId plus a suffix, like the other child controls in
         // this document.
         messageTextBox = new TextBoxViewController(BindedObject, ElementId + j.ll.걎검(), false);
      }
      #endregion
      #region Override Methods

      protected override void OnInitialize()
      {
         base.OnInitialize();
         messageTextBox.Initialize();
         // As in the buy controller, this handler is attached in OnInitialize rather than in
         // SubscribeEvents, so UnsubscribeEvents leaves it attached.
         messageTextBox.ValueChanged += MessageValueChanged;
      }
      /// <summary>
      /// The message is shown and saved back as typed.
      /// </summary>
      protected override void OnPopulate()
      {
         // The text box is initialized again here before its text is set from the stored value.
         base.OnPopulate();
         messageTextBox.Initialize();
         messageTextBox.Text = settingsHolder[j.ll.걧()].Value.ToString();
      }
      protected override void UpdateEnability()
      {
         messageTextBox.Enabled = Enabled;
         base.UpdateEnability();
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Every edit copies the whole current text into settingsHolder and raises the change.
      /// </summary>
      private void MessageValueChanged(ViewController? sender)
      {
         settingsHolder[j.ll.걧()].Value = messageTextBox.Text;
         OnValueChanged();
      }
      #endregion
      #region Static Methods
      /// <summary>
      /// The message starts empty, and the integer here is 1.
      /// </summary>
      public static List<SettingItem> GetSettingItems()
      {
         return new List<SettingItem>
         {
            new SettingItemInteger(j.ll.겊(), 1),
            new SettingItemString(j.ll.걧(), string.Empty)
         };
      }
      #endregion
      #region Fields
      private const string AlertMessageId = "alert_message";
      private const string TextKey = "Text";
      private const string ActionTextMessageId = "actionTextMessage";
      private TextBoxViewController messageTextBox;
      #endregion
   }
}
