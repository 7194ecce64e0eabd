/*
 * Drives one editable filter row that edits a ConditionItem in place: a first column, an optional
 * second column to compare against, a condition type, and a value entered as text or picked as a
 * date. The constructor creates child controllers whose element ids are this row's ElementId plus
 * fixed suffixes, OnInitialize wires their change events, and OnPopulate loads the stored item
 * into them. Each child handler writes its part back into the shared conditionItem and then calls
 * OnValueChanged, so listeners see the item after the edit. Picking a column rebuilds the
 * condition list for its type and reruns the rules that choose between the value text field, the
 * date picker and column-to-column mode. The Remove button raises RemoveRequested, deletes the
 * row's HTML and disposes the controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController;
using Constants = TradingPlatform.PresentationLayer.Renderers.Chart.Constants;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// View controller which represents ConditionItem object
    /// </summary>
    public class ConditionItemViewController : TemplateViewController
    {
        #region

        /// <summary>
        /// Suffixes appended to ElementId to form the ids of child elements in the template;
        /// because a row's children share its ElementId prefix, rows with different ids do not
        /// clash.
        /// </summary>
        private const string CONDITION_ITEM_BINDED_NAME = "conditionItem";
        private const string COLUMN_COMBOBOX_BINDED_NAME = "columnCombobox";
        private const string COLUMN2_COMBOBOX_BINDED_NAME = "column2Combobox";
        private const string COLUMN_COMBOBOX_WRAPPER_BINDED_NAME = "columnComboboxWrapper";
        private const string COLUMN2_COMBOBOX_WRAPPER_BINDED_NAME = "column2ComboboxWrapper";
        private const string COLUMN1_OFFSET_NUMERIC_BINDED_NAME = "columnOffsetNumeric";
        private const string COLUMN2_OFFSET_NUMERIC_BINDED_NAME = "column2OffsetNumeric";
        private const string COLUMN_OFFSET_LABEL_BINDED_NAME = "columnOffsetLabel";
        private const string COLUMN2_OFFSET_LABEL_BINDED_NAME = "column2OffsetLabel";
        private const string CONDITION_COMBOBOX_BINDED_NAME = "conditionCombobox";
        private const string DATETIME_BINDED_NAME = "datetime";
        private const string VALUE_TEXT_FIELD_BINDED_NAME = "valueTextField";
        private const string VALUE_WRAPPER_BINDED_NAME = "valueWrapper";
        private const string VALUE_COMBOBOX_BINDED_NAME = "valueCombobox";
        private const string REMOVE_BINDED_NAME = "remove";
        private const string CONDITION_TYPE_LABEL_NAME = "conditionTypeLabel";
        /// <summary>
        /// Width classes swapped on both column combobox wrappers: custom130 in value mode,
        /// custom80 when a second column is selected.
        /// </summary>
        private const string CUSTOM80_CSS_CLASS = "custom80";
        private const string CUSTOM130_CSS_CLASS = "custom130";
        #endregion

        /// <summary>
        /// ID of view controller
        /// </summary>
        public string ID
        {
            get
            {
                // Returns the inherited element id, which is also the prefix of every child
                // element id built in this class.
                return this.ElementId;
            }
        }

        /// <summary>
        /// Label of column comboboxes
        /// </summary>
        public string Label
        {
            set

            {
                // Write-only: sets the inner HTML of the element whose id is ElementId plus the
                // inherited LABEL_EXTENSION suffix; nothing is kept on the controller.
                this.BindedObject.UpdateHtml(this.ElementId + LABEL_EXTENSION, HtmlAction.SetInnerHtml, value);
            }
        }

        /// <summary>
        /// RemoveRequested event will be fired if user clicks on 'Remove' button
        /// </summary>
        public event Action<object> RemoveRequested;

        #region View controllers

        /// <summary>
        /// Child controllers, all bound to the same BindedObject; they are created in the
        /// constructor, initialized and subscribed in OnInitialize, and released in Dispose.
        /// </summary>
        private DropDownViewController ColumnCombobox;
        private DropDownViewController Column2Combobox;
        private DropDownViewController ConditionCombobox;
        private DropDownViewController ValueCombobox;
        private TextBoxViewController ValueTextField;
        private ButtonViewController RemoveButton;
        private DateTimeViewController.DateTimeViewController DateTimePicker;
        private NumericViewController Column1AmountNumeric;
        private NumericViewController Column2AmountNumeric;
        private LabelViewController ColumnAmountLabel;
        private LabelViewController Column2AmountLabel;

        #endregion

        /// <summary>
        /// Condition item based on which view controller is created
        /// </summary>
        public ConditionItem conditionItem;

        /// <summary>
        /// Available columns for condition item creation
        /// </summary>
        protected List<ColumnBaseInformation> columns;

        /// <summary>
        /// Collection used as data source for Name column
        /// </summary>
        protected Hashtable TableDictionary;

        /// <summary>
        /// Constructor, which uses TemplateFactory.DefaultConditionItemTemplateName as template name
        /// </summary>
        /// <param name="bindedObject">Object to which view controller is binded</param>
        /// <param name="conditionItem">Condition item based on which view controller is created</param>
        /// <param name="columns">Available columns for condition item creation</param>
        /// <param name="tableDictionary">Collection used as data source for Name column</param>
        /// <param name="parentId">Identifier of parent element</param>
        public ConditionItemViewController(IHtmlBindable bindedObject, ConditionItem conditionItem,
            List<ColumnBaseInformation> columns, Hashtable tableDictionary, string parentId = null) : this(bindedObject, TemplateFactory.DefaultConditionItemTemplateName, conditionItem, columns, tableDictionary, parentId)
        {
        }

        /// <summary>
        /// Constructor, which uses the given template name
        /// </summary>
        /// <param name="bindedObject">Object to which view controller is binded</param>
        /// <param name="templateName">Name of template</param>
        /// <param name="conditionItem">Condition item based on which view controller is created</param>
        /// <param name="columns">Available columns for condition item creation</param>
        /// <param name="tableDictionary">Collection used as data source for Name column</param>
        /// <param name="parentId">Identifier of parent element</param>
        public ConditionItemViewController(IHtmlBindable bindedObject, string templateName,
            ConditionItem conditionItem, List<ColumnBaseInformation> columns, Hashtable tableDictionary, string parentId = null) : base(bindedObject, templateName, parentId)
        {
            // A null item is replaced with an empty ConditionItem so the change handlers can write
            // into it without null checks.
            this.conditionItem = conditionItem ?? new ConditionItem();
            this.columns = columns;
            this.TableDictionary = tableDictionary;

            // Each child id is this row's ElementId plus a suffix constant, so the template must
            // contain elements named with the same suffixes.
            this.ColumnCombobox = new DropDownViewController(this.BindedObject,
                this.ElementId + COLUMN_COMBOBOX_BINDED_NAME);
            this.Column2Combobox = new DropDownViewController(this.BindedObject,
                this.ElementId + COLUMN2_COMBOBOX_BINDED_NAME);
            this.ConditionCombobox = new DropDownViewController(this.BindedObject,
                this.ElementId + CONDITION_COMBOBOX_BINDED_NAME);
            this.ValueCombobox = new DropDownViewController(this.BindedObject,
                this.ElementId + VALUE_COMBOBOX_BINDED_NAME);
            this.ValueTextField = new TextBoxViewController(this.BindedObject,
                this.ElementId + VALUE_TEXT_FIELD_BINDED_NAME, false);
            this.RemoveButton = new ButtonViewController(this.BindedObject, this.ElementId + REMOVE_BINDED_NAME);
            this.DateTimePicker = new DateTimeViewController.DateTimeViewController(this.BindedObject,
                this.ElementId + DATETIME_BINDED_NAME);
            this.Column1AmountNumeric = new NumericViewController(this.BindedObject,
                this.ElementId + COLUMN1_OFFSET_NUMERIC_BINDED_NAME);
            this.Column2AmountNumeric = new NumericViewController(this.BindedObject,
                this.ElementId + COLUMN2_OFFSET_NUMERIC_BINDED_NAME);
            this.ColumnAmountLabel = new LabelViewController(this.BindedObject,
                this.ElementId + COLUMN_OFFSET_LABEL_BINDED_NAME);
            this.Column2AmountLabel =  new LabelViewController(this.BindedObject,
                this.ElementId + COLUMN2_OFFSET_LABEL_BINDED_NAME);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The text field starts hidden; UpdateElementVisibility later decides whether it or
            // the date picker is shown.
            this.ValueTextField.Initialize();
            this.ValueTextField.Visible = false;
            this.ValueTextField.ValueChanged += this.ValueTextField_ValueChanged;

            this.ColumnCombobox.Initialize();
            this.ColumnCombobox.ValueChanged += this.ColumnCombobox_ValueChanged;

            this.Column2Combobox.Initialize();
            this.Column2Combobox.ValueChanged += this.Column2Combobox_ValueChanged;

            this.RemoveButton.Initialize();
            this.RemoveButton.Click += this.RemoveButton_Click;

            this.ConditionCombobox.Initialize();
            this.ConditionCombobox.ValueChanged += this.ConditionCombobox_ValueChanged;

            this.ValueCombobox.Initialize();
            this.ValueCombobox.ValueChanged += this.ValueCombobox_ValueChanged;

            this.DateTimePicker.Initialize();
            this.DateTimePicker.ValueChanged += DateTimePicker_ValueChanged;

            // Offset inputs take whole numbers from 0 to 100 in steps of 1 and stay hidden until a
            // column handler finds an indicator column.
            this.Column1AmountNumeric.Initialize();
            this.Column1AmountNumeric.Minimum = 0;
            this.Column1AmountNumeric.Maximum = 100;
            this.Column1AmountNumeric.DecimalPlaces = 0;
            this.Column1AmountNumeric.Increment = 1;
            this.Column1AmountNumeric.Visible = false;
            this.Column1AmountNumeric.ValueChanged += this.Column1IndicatorOffsetNumeric_ValueChanged;

            this.Column2AmountNumeric.Initialize();
            this.Column2AmountNumeric.Minimum = 0;
            this.Column2AmountNumeric.Maximum = 100;
            this.Column2AmountNumeric.DecimalPlaces = 0;
            this.Column2AmountNumeric.Increment = 1;
            this.Column2AmountNumeric.Visible = false;
            this.Column2AmountNumeric.ValueChanged += this.Column2IndicatorOffsetNumeric_ValueChanged;

            this.ColumnAmountLabel.Initialize();
            this.Column2AmountLabel.Initialize();

            // Localize runs last so the Remove button is already initialized when its tooltip is
            // assigned.
            this.Localize();
        }

        public override void Localize()
        {
            base.Localize();

            // The translation key is the remove suffix plus " tooltip", giving "remove tooltip".
            this.RemoveButton.Tooltip = loc._("Remove row", null, REMOVE_BINDED_NAME + " tooltip");
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();

            // Column comboboxes are filled first because the condition list and value inputs below
            // depend on the selected column.
            this.ColumnCombobox.Populate();
            this.Column2Combobox.Populate();
            this.FillColumnsCombobox();
            this.Column1AmountNumeric.Populate();
            // Stored offsets are copied as they are into numerics limited to 0 to 100 in
            // OnInitialize.
            this.Column1AmountNumeric.Value = conditionItem.Column1Offset;
            this.Column2AmountNumeric.Populate();
            this.Column2AmountNumeric.Value = conditionItem.Column2Offset;
            this.ValueTextField.Populate();
            this.ValueTextField.Text = this.conditionItem?.ConditionValue?.ToString();
            this.ConditionCombobox.Populate();
            // The stored condition type is selected before the list is rebuilt below; the rebuild
            // keeps it when the column's type offers it and otherwise switches to the first entry.
            this.ConditionCombobox.SetValue(this.conditionItem?.ConditionType);
            this.ValueCombobox.Populate();
            this.DateTimePicker.Populate();
            // Rebuilds the condition list from conditionItem.Column, which is read directly rather
            // than from the combobox and must be non-null here because the switch reads its Type.
            this.ColumnCombobox_ValueChanged(this.conditionItem.Column);
            this.RemoveButton.Populate();
            // Matches the stored value against the value combobox items; when none matches, the
            // value is written to the text field instead.
            this.ColumnCombobox_ValueChanged(this.conditionItem?.ConditionValue?.ToString(), this.conditionItem.Column);
        }

        protected override void UpdateEnability()
        {
            base.UpdateEnability();

            // Mirrors the row's Enabled flag onto the comboboxes, the text field, the remove
            // button and both offset numerics.
            this.ColumnCombobox.Enabled = this.Enabled;
            this.Column2Combobox.Enabled = this.Enabled;
            this.ConditionCombobox.Enabled = this.Enabled;
            this.ValueCombobox.Enabled = this.Enabled;
            this.ValueTextField.Enabled = this.Enabled;
            this.RemoveButton.Enabled = this.Enabled;
            this.Column1AmountNumeric.Enabled = this.Enabled;
            this.Column2AmountNumeric.Enabled = this.Enabled;
        }

        public override void Dispose()
        {
            // For each child with a handler listed here, the handler is detached before the child
            // is disposed; base.Dispose runs last.
            this.RemoveButton.Click -= this.RemoveButton_Click;
            this.RemoveButton.Dispose();
            this.ColumnCombobox.ValueChanged -= this.ColumnCombobox_ValueChanged;
            this.ColumnCombobox.Dispose();
            this.Column2Combobox.ValueChanged -= this.Column2Combobox_ValueChanged;
            this.Column2Combobox.Dispose();
            this.ConditionCombobox.ValueChanged -= this.ConditionCombobox_ValueChanged;
            this.ConditionCombobox.Dispose();
            this.ValueCombobox.ValueChanged -= this.ValueCombobox_ValueChanged;
            this.ValueCombobox.Dispose();
            this.ValueTextField.ValueChanged -= this.ValueTextField_ValueChanged;
            this.ValueTextField.Dispose();
            this.DateTimePicker.ValueChanged -= this.DateTimePicker_ValueChanged;
            this.DateTimePicker.Dispose();
            this.Column1AmountNumeric.Dispose();
            this.Column2AmountNumeric.Dispose();
            this.ColumnAmountLabel.Dispose();
            this.Column2AmountLabel.Dispose();

            base.Dispose();
        }

        #region Event handlers

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // Delegates to OnRemove, which notifies listeners and then tears the row down.
            this.OnRemove();
        }

        private void ColumnCombobox_ValueChanged(ViewController obj)
        {
            // Reacts only when the sender is a dropdown controller.
            if (obj is DropDownViewController)
            {
                // The cast expects the selected item to hold a ColumnBaseInformation; the first
                // column list is built only from column objects and has no null-valued entry.
                this.conditionItem.Column = (ColumnBaseInformation) this.ColumnCombobox.SelectedItem.Value;
                // Rebuilds the condition list for the new column's type, which may change the
                // selected condition.
                this.ColumnCombobox_ValueChanged(this.conditionItem.Column);
                // Restores the text field from the stored value, so switching columns keeps what
                // was typed.
                this.ValueTextField.Text = this.conditionItem?.ConditionValue?.ToString();
                // Offset numeric and label are shown together, and only for indicator columns.
                this.Column1AmountNumeric.Visible = this.ColumnAmountLabel.Visible = conditionItem.Column.IsIndicatorColumn;
                this.UpdateElementVisibility();
                // Listeners are notified only after the item, the condition list and the
                // visibility are all updated.
                this.OnValueChanged();
            }
        }

        private void Column2Combobox_ValueChanged(ViewController obj)
        {
            if (obj is DropDownViewController)
            {
                // The 'as' cast turns the "None" entry, whose value is null, into a null Column2,
                // which switches the row back to value mode.
                this.conditionItem.Column2 = Column2Combobox.SelectedItem.Value as ColumnBaseInformation;
                // The second offset is shown only when a second column is chosen and is an
                // indicator column; the null check comes first because "None" yields null.
                this.Column2AmountNumeric.Visible = this.Column2AmountLabel.Visible = this.conditionItem.Column2 != null && this.conditionItem.Column2.IsIndicatorColumn;
                this.UpdateElementVisibility();
                this.OnValueChanged();
            }
        }

        /// <summary>
        /// Switches the layout between value mode and column-to-column mode. Example: visible=false
        /// removes custom130 and adds custom80 on each wrapper, then hides the condition type
        /// label; visible=true does the reverse and shows the label.
        /// </summary>
        private void UpdateColumnVisibility(bool visible)
        {
            if (visible)
            {
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.RemoveClass, CUSTOM80_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.AddClass, CUSTOM130_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN2_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.RemoveClass, CUSTOM80_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN2_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.AddClass, CUSTOM130_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + CONDITION_TYPE_LABEL_NAME, HtmlAction.SetVisible, bool.TrueString);
            }
            else
            {
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.RemoveClass, CUSTOM130_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.AddClass, CUSTOM80_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN2_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.RemoveClass, CUSTOM130_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + COLUMN2_COMBOBOX_WRAPPER_BINDED_NAME, HtmlAction.AddClass, CUSTOM80_CSS_CLASS);
                this.BindedObject.UpdateHtml(this.ElementId + CONDITION_TYPE_LABEL_NAME, HtmlAction.SetVisible, bool.FalseString);
            }
        }

        private void UpdateElementVisibility()
        {
            // No path of this method shows the value combobox; the text field defaults to shown
            // and the branches below correct it.
            this.ValueCombobox.Visible = false;
            this.ValueTextField.Visible = true;

            // With a second column the condition compares two columns, so both value inputs are
            // hidden and the narrow layout is used; the first column's type is not checked.
            if (this.conditionItem.Column2 != null)
            {
                this.DateTimePicker.Visible = false;
                this.ValueTextField.Visible = false;
                this.UpdateColumnVisibility(false);
                return;
            }
            this.UpdateColumnVisibility(true);

            // DateTime columns swap the text field for the date picker.
            if (conditionItem.Column.Type == TableBaseType.DateTime)
            {
                this.DateTimePicker.Visible = true;

                // The stored value is read as UTC text and shown in the user's selected time zone;
                // null or unparsable text falls back to the current UTC time, converted the same
                // way.
                if (DateTime.TryParse(this.conditionItem?.ConditionValue?.ToString(),out DateTime datetime))
                {
                    this.DateTimePicker.SelectedDate = datetime.ConvertFromUTCToSelectedTimeZone();
                }
                else
                {
                    this.DateTimePicker.SelectedDate = TimeUtils.DateTimeUtcNow.ConvertFromUTCToSelectedTimeZone();
                }

                ValueTextField.Visible = false;
            }
            else
            {
                this.DateTimePicker.Visible = false;
                ValueTextField.Visible = true;
            }
        }

        private void DateTimePicker_ValueChanged(ViewController obj)
        {
            // Stores the picked date converted back to UTC and formatted with the SQL date format,
            // which is the text the parse in UpdateElementVisibility reads and converts back for
            // display.
            this.conditionItem.ConditionValue = this.DateTimePicker.SelectedDate.Value.ConvertFromSelectedTimeZoneToUTC().ToString(Constants.DefaultSqlDateTimeToStringFormatNet);
            this.OnValueChanged();
        }

        private void ValueCombobox_ValueChanged(ViewController obj)
        {
            // The null-conditional reads store null when nothing is selected.
            this.conditionItem.ConditionValue = this.ValueCombobox?.SelectedItem?.Value;
            this.OnValueChanged();
        }

        private void ConditionCombobox_ValueChanged(ViewController obj)
        {
            // Condition items are built only from TableConditionType values in the column
            // overload, so the unboxing cast matches their type.
            this.conditionItem.ConditionType = (TableConditionType) this.ConditionCombobox.SelectedItem.Value;
            this.OnValueChanged();
        }

        private void ValueTextField_ValueChanged(ViewController obj)
        {
            // The raw text is stored as typed; it is not checked against the column type here.
            this.conditionItem.ConditionValue = this.ValueTextField.Text;
            this.OnValueChanged();
        }

        private void Column1IndicatorOffsetNumeric_ValueChanged(ViewController obj)
        {
            // The numeric allows no decimal places, so the int cast keeps the whole value shown.
            this.conditionItem.Column1Offset = (int)this.Column1AmountNumeric.Value;
            this.OnValueChanged();
        }

        private void Column2IndicatorOffsetNumeric_ValueChanged(ViewController obj)
        {
            // Same as the first offset, for the second column.
            this.conditionItem.Column2Offset = (int)this.Column2AmountNumeric.Value;
            this.OnValueChanged();
        }
        #endregion

        /// <summary>
        /// Fills datasource for Column combobox
        /// </summary>
        private void FillColumnsCombobox()
        {
            // Builds the first column list from all available columns; each item shows HeaderText
            // and carries the column object.
            this.ColumnCombobox.Items = this.columns.Select(a => new ComboItem(a.HeaderText, a)).ToList();
            // With no stored column the first entry is preselected, or null when columns is empty.
            // Otherwise the match is by Name rather than by reference, so a stored column from
            // another list instance still selects; when no name matches, the selection becomes
            // null.
            if (conditionItem.Column == null)
            {
                ColumnCombobox.SelectedItem = ColumnCombobox.Items.FirstOrDefault();
            }
            else
            {
                ColumnCombobox.SelectedItem =
                    ColumnCombobox.Items.FirstOrDefault(a => ((ColumnBaseInformation) a.Value).Name ==
                                                             conditionItem?.Column?.Name);
            }

            //Column2 assignment
            var items = this.columns.Select(a => new ComboItem(a.HeaderText, a)).ToList();
            // A "None" entry with a null value is put at index 0 so the second column can be left
            // empty. Example: columns A and B give first-list items A, B and second-list items
            // None, A, B.
            items.Insert(0, new ComboItem("None", null));
            Column2Combobox.Items = items;

            // A null second column selects "None" at index 0; otherwise the type pattern skips the
            // null-valued "None" entry while matching by Name.
            if(conditionItem?.Column2 == null)
            {
                Column2Combobox.SelectedItem = Column2Combobox.Items[0];
            }
            else
            {
                Column2Combobox.SelectedItem =
                    Column2Combobox.Items.FirstOrDefault(a => a.Value is ColumnBaseInformation column &&
                                                             column.Name == conditionItem?.Column2?.Name);
            }
        }
		
        /// <summary>
        /// Fills datasource for Condition combobox
        /// </summary>
        private void ColumnCombobox_ValueChanged(ColumnBaseInformation columnInformation)
        {
            // Builds the allowed condition types from conditionItem.Column.Type; the
            // columnInformation argument is not read. Number gets nine types, DateTime six and
            // Bool four; any other type leaves the list empty.
            var conditionItems = new List<TableConditionType>();
            switch (conditionItem.Column.Type)
            {
                case TableBaseType.Number:
                    conditionItems.Add(TableConditionType.Equals);
                    conditionItems.Add(TableConditionType.NotEquals);
                    conditionItems.Add(TableConditionType.Greater);
                    conditionItems.Add(TableConditionType.GreaterEquals);
                    conditionItems.Add(TableConditionType.Less);
                    conditionItems.Add(TableConditionType.LessEquals);
                    conditionItems.Add(TableConditionType.Like);
                    conditionItems.Add(TableConditionType.BeginsWith);
                    conditionItems.Add(TableConditionType.EndsWith);
                    break;
                case TableBaseType.DateTime:
                    conditionItems.Add(TableConditionType.Equals);
                    conditionItems.Add(TableConditionType.NotEquals);
                    conditionItems.Add(TableConditionType.Greater);
                    conditionItems.Add(TableConditionType.GreaterEquals);
                    conditionItems.Add(TableConditionType.Less);
                    conditionItems.Add(TableConditionType.LessEquals);
                    break;
                case TableBaseType.Bool:
                    conditionItems.Add(TableConditionType.Equals);
                    conditionItems.Add(TableConditionType.NotEquals);
                    conditionItems.Add(TableConditionType.Contains);
                    conditionItems.Add(TableConditionType.NotContains);
                    break;
            }
            
            // Each item shows the enum's description text and carries the enum value.
            this.ConditionCombobox.Items = conditionItems
                .Select(a => new ComboItem(a.GetDescription(), a)).ToList();

            // Keeps the stored condition when the new list offers it and otherwise selects the
            // first entry; First() throws on an empty list.
            if (this.ConditionCombobox.Items.Any(a => (TableConditionType) a.Value == this.conditionItem.ConditionType))
            {
                this.ConditionCombobox.SetValue(conditionItem.ConditionType);
            }
            else
            {
                this.ConditionCombobox.SelectedItem = this.ConditionCombobox.Items.First();
            }
        }

        private void ColumnCombobox_ValueChanged(Hashtable obj)
        {
            // Refills the value dropdown from the keys of the given table, using each key's text
            // as both caption and value, then selects the first entry, or null when the table is
            // empty. Hashtable enumeration order is not defined, so the item order can vary.
            this.ValueCombobox.Items.Clear();

            var comboItems = new List<ComboItem>();

            foreach (DictionaryEntry pair in obj)
            {
                comboItems.Add(new ComboItem(pair.Key.ToString(), pair.Key.ToString()));
            }

            this.ValueCombobox.Items = comboItems;
            this.ValueCombobox.SelectedItem = this.ValueCombobox.Items.FirstOrDefault();
        }

        private void ColumnCombobox_ValueChanged(string value, ColumnBaseInformation obj)
        {
            // Lower-cases each item value and compares it with the string as passed. A match
            // selects that item; otherwise the string goes to the text field. Example: the value
            // "buy" selects an item whose value is "Buy".
            var valueItem = this.ValueCombobox.Items.FirstOrDefault(a => a.Value.ToString().ToLower() == value);
            if (valueItem == null)
            {
                ValueTextField.Text = value;
            }
            else
            {
                ValueCombobox.SelectedItem = valueItem;
            }
        }

        /// <summary>
        /// Order matters: listeners get RemoveRequested and a change notice while the row still
        /// exists, then its HTML element is removed and Dispose detaches the handlers and releases
        /// the children.
        /// </summary>
        protected virtual void OnRemove()
        {
            this.RemoveRequested?.Invoke(this);
            this.OnValueChanged();
            this.BindedObject.UpdateHtml(this.ElementId, HtmlAction.RemoveElement, string.Empty);
            this.Dispose();
        }
    }
}
