/*
 * A masked date and time input for an HTML text box. It keeps a nullable selected date and a
 * DateAndTimeMask that splits the displayed text into cells, each identified by a format string.
 * Browser events reach the handlers through BindedObject: click, focusout, wheel, keydown and
 * paste. The handlers find the mask cell at the caret, move or fix the selection, and shift values
 * through Valuetextbox_Commit. Results go back through SelectedDate, which rewrites the text. The
 * mask only exists after OnInitialize: the two bindable setters check for null, but the event
 * handlers assume it is there. When a cell holds bad input, the code falls back to
 * mask.LastCorrectValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Globalization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using MaskUnit = 걼.FormattedValue;
using UnitState = 걼.걼겠;

namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    /// <summary>
    /// Clicking the combo part opens a separate date or time lookup plugin, while typing, wheel and
    /// arrow keys edit the text cells in place.
    /// </summary>
    public sealed class DateTimeViewController : LookupViewController
    {
        /// <summary>
        /// Browser keyCode values, compared against the keyCode field of keydown event arguments.
        /// </summary>
        private const int ArrowLeft = 37;
        private const int ArrowUp = 38;
        private const int ArrowRight = 39;
        private const int ArrowDown = 40;
        private const int Backspace = 8;
        private const int Delete = 46;
        /// <summary>
        /// Appended to ElementId in the constructor to form ContainerId, whose "valueinput" class
        /// Update removes for time formats.
        /// </summary>
        private const string TEXTBOX_SUFFIX = "TEXTBOX_SUFFIX";
        /// <summary>
        /// Null means no date, and Update then writes empty text instead of the mask text.
        /// </summary>
        private DateTime? selectedDate;
        /// <summary>
        /// Created in OnInitialize. The SelectedDate and Format setters skip mask work while it is
        /// null.
        /// </summary>
        private DateAndTimeMask mask;
        /// <summary>
        /// Set by Backspace or Delete in KeyDown, then read and cleared by the next FocusOut, which
        /// redisplays the stored date instead of parsing typed input.
        /// </summary>
        private bool replace;
        private DateTime minDate;
        private DateTime maxDate;
        private DatePickerFormat format;
        /// <summary>
        /// Set to true in the constructor. When false, FocusOut would record a parsed date only in
        /// the mask and raise no change.
        /// </summary>
        private readonly bool notifyUserchanges;

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value>The selected date.</value>
        [Bindable("value")]
        public DateTime? SelectedDate
        {
            get
            {
                return this.selectedDate;
            }
            set
            {
                // The SetValue result is ignored here, so the mask sync, the repaint and
                // OnValueChanged run even when the value is unchanged. Handlers rely on this:
                // assigning a date repaints the text from the mask. For null the mask gets
                // DateTime.MinValue, but Update writes empty text.
                this.SetValue(ref this.selectedDate, value, null, nameof(SelectedDate));
                if (this.mask != null)
                {
                    this.mask.SetDate(this.selectedDate.GetValueOrDefault());
                    this.Update(this.selectedDate);
                }

                // Raised even while the mask is still null.
                this.OnValueChanged(null);
            }
        }


        /// <summary>
        /// Gets or sets the minimal date.
        /// </summary>
        /// <value>The minimal date.</value>
        public DateTime MinDate
        {
            get
            {
                return this.minDate;
            }
            set
            {
                this.minDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum date.
        /// </summary>
        /// <value>The maximum date.</value>
        public DateTime MaxDate
        {
            get
            {
                return this.maxDate;
            }
            set
            {
                this.maxDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        [Bindable("format")]
        public DatePickerFormat Format
        {
            get
            {
                return this.format;
            }
            set
            {
                // Unlike SelectedDate, this returns early when the value is unchanged, so the mask
                // and HTML stay untouched.
                if (!this.SetValue(ref this.format, value, null, nameof(Format)))
                {
                    return;
                }

                if (this.mask == null)
                {
                    return;
                }

                this.mask.Format = this.format;
                // With no date, the mask switches format but the text is not rewritten until a
                // date arrives.
                if (!this.selectedDate.HasValue)
                {
                    return;
                }

                this.mask.SetDate(this.selectedDate.Value);
                this.Update(this.selectedDate);
            }
        }

        public DateTimeViewController(IHtmlBindable bindedObject, string elementId) : base(bindedObject, elementId)
        {
            this.format = DatePickerFormat.Date;
            this.notifyUserchanges = true;
            this.ContainerId = this.ElementId + TEXTBOX_SUFFIX;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The mask takes CurrentUICulture formats, while FocusOut parsing and the AM/PM check
            // in KeyDown read DefaultThreadCurrentUICulture.
            this.mask = new DateAndTimeMask(this.Format, CultureInfo.CurrentUICulture.DateTimeFormat);
            // A date given before the mask existed is taken now; without one the mask keeps its
            // own start date.
            if (this.selectedDate.HasValue)
            {
                this.mask.SetDate(this.selectedDate.Value);
            }
        }

        protected override void OnPopulate()
        {
            base.OnPopulate();
            // Writes the current date text into the freshly populated HTML.
            this.Update(this.SelectedDate);
        }

        protected override void OnComboClicked(string elementId, object args)
        {
            if (!this.Enabled)
            {
                return;
            }

            // The picker opens at the control's bottom-left corner with the current value and the
            // date bounds. Choosing a date calls back into OnDateSelected.
            var parameters = new PluginParameters()
                .Add("pos", new Point(this.Bounds.Left, this.Bounds.Bottom))
                .Add("onSelect", new Action<DateTime>(this.OnDateSelected))
                .Add("value", this.SelectedDate)
                .Add("minDate", this.MinDate)
                .Add("maxDate", this.MaxDate);

            // The command's result is discarded. The date comes back only through the onSelect
            // callback.
            _ = Application.Instance.SendCommand(new ApplicationCommandOpenPlugin() { Name = "TP.LookupDateOrTime", Parameters = parameters });
        }

        protected override void SubscribeEvents()
        {
            this.BindedObject.AddEventHandler(this.ValueId, "click", this.Valuetextbox_FocusIn, true);
            this.BindedObject.AddEventHandler(this.ValueId, "focusout", this.Valuetextbox_FocusOut, true);
            this.BindedObject.AddEventHandler(this.comboId, "click", this.OnComboClicked, true);
            this.BindedObject.AddEventHandler(this.ValueId, "wheel", this.Valuetextbox_MouseWheel, true);
            this.BindedObject.AddEventHandler(this.ValueId, "paste", this.Valuetextbox_Paste, true);
            this.BindedObject.AddEventHandler(this.ValueId, "keydown", this.Valuetextbox_KeyDown, true);
            // The injected attributes collapse the browser selection to the caret on click and
            // keyup, and cancel the default mousedown and text selection. This leaves the
            // handlers' setSelectionRange calls as the only way a whole cell gets highlighted.
            this.BindedObject.UpdateHtml(this.ValueId, HtmlAction.AssignFunction, $"onclick=\"document.getElementById('{this.ValueId}').setSelectionRange(document.getElementById('{this.ValueId}').selectionStart, document.getElementById('{this.ValueId}').selectionStart); return true;\" onkeyup=\"document.getElementById('{this.ValueId}').setSelectionRange(document.getElementById('{this.ValueId}').selectionStart, document.getElementById('{this.ValueId}').selectionStart); return true;\"  unselectable=\"on\" onSelectStart=\"return false;\" onmousedown=\"document.all ? window.event.returnValue = false : event.preventDefault();\"");
        }

        protected override void UnsubscribeEvents()
        {
            // Removes the handlers added in SubscribeEvents. The HTML attributes assigned there
            // are not removed.
            this.BindedObject.RemoveEventHandler(this.ValueId, "click", this.Valuetextbox_FocusIn);
            this.BindedObject.RemoveEventHandler(this.ValueId, "focusout", this.Valuetextbox_FocusOut);
            this.BindedObject.RemoveEventHandler(this.comboId, "click", this.OnComboClicked);
            this.BindedObject.RemoveEventHandler(this.ValueId, "wheel", this.Valuetextbox_MouseWheel);
            this.BindedObject.RemoveEventHandler(this.ValueId, "paste", this.Valuetextbox_Paste);
            this.BindedObject.RemoveEventHandler(this.ValueId, "keydown", this.Valuetextbox_KeyDown);
        }

        private void Update(DateTime? date)
        {
            // The same mask text goes to the input's value and to the inner HTML of valueTextId. A
            // date requires a non-null mask here.
            this.BindedObject.UpdateHtml(this.ValueId, HtmlAction.SetValueString, date.HasValue ? this.mask.ToMask() : string.Empty);
            this.BindedObject.UpdateHtml(this.valueTextId, HtmlAction.SetInnerHtml, date.HasValue ? this.mask.ToMask() : string.Empty);
            // For DateTime and Time formats the combo button is hidden and the container loses
            // "valueinput". Nothing here shows them again for Date.
            if (this.Format == DatePickerFormat.DateTime || this.Format == DatePickerFormat.Time)
            {
                this.BindedObject.UpdateHtml(this.comboId, HtmlAction.SetVisible, "hidden");
                this.BindedObject.UpdateHtml(this.ContainerId, HtmlAction.RemoveClass, "valueinput");
            }
        }

        /// <summary>
        /// Runs on click, using the caret position to pick the cell under it and that cell's
        /// character range in the text.
        /// </summary>
        private void Valuetextbox_FocusIn(string elementId, object args)
        {
            if (!(args is ExpandoObject eobject))
            {
                return;
            }

            dynamic eventArgs = eobject;
            int start = (int)eventArgs.selectionStart;
            MaskUnit cell = this.mask.GetCell(start) as MaskUnit;
            DateAndTimeRangeInfo rangeInfo = this.mask.GetRange(cell.Format);
            // While the mask holds no correct dates, the clicked cell is selected at once.
            if (!this.mask.HasCorrectDates())
            {
                this.mask.SelectCell(cell);
            }

            MaskUnit correctCell;
            // Leaving a different cell that still holds Uncorrect input discards it: the last
            // correct date is restored and repainted, and the cell with the clicked cell's format
            // is selected again. An Enpty selected cell simply yields to the clicked one.
            if (!cell.Equals(this.mask.SelectedCell) && (this.mask.SelectedCell as MaskUnit).Status == UnitState.Uncorrect)
            {
                this.SelectedDate = new DateTime?(this.mask.LastCorrectValue);
                correctCell = this.mask.GetCell(cell.Format) as MaskUnit;
                rangeInfo = this.mask.GetRange(correctCell.Format);
                this.mask.SelectCell(correctCell);
            }
            else if ((this.mask.SelectedCell as MaskUnit).Status == UnitState.Enpty)
            {
                this.mask.SelectCell(cell);
            }

            // Highlights the whole cell range in the browser, for example Start 0 and End 2 for a
            // two-character cell at the front.
            this.BindedObject.UpdateHtml(elementId, HtmlAction.AssignFunction, $"{elementId}.setSelectionRange({rangeInfo.Start},{rangeInfo.End})");
        }

        private void Valuetextbox_FocusOut(string elementId, object args)
        {
            if (!(args is ExpandoObject eobject))
            {
                return;
            }

            dynamic eventArgs = eobject;
            int start = (int)eventArgs.selectionStart;
            // After Backspace or Delete, or when the selected cell is not IsWrittible, typed text
            // is not taken. Reassigning the field through the setter repaints the stored date, the
            // cell at the caret is reselected, and replace is reset.
            if (this.replace || !this.mask.SelectedCell.IsWrittible)
            {
                this.SelectedDate = this.selectedDate;
                MaskUnit correctCell = this.mask.GetCell(start) as MaskUnit;
                DateAndTimeRangeInfo rangeInfo = this.mask.GetRange(correctCell.Format);
                this.mask.SelectCell(correctCell);
                this.BindedObject.UpdateHtml(elementId, HtmlAction.AssignFunction, $"{elementId}.setSelectionRange({rangeInfo.Start},{rangeInfo.End})");
                this.replace = false;
                return;
            }

            MaskUnit cell = this.mask.SelectedCell as MaskUnit;
            if (cell.Status == UnitState.Enpty)
            {
                // An Enpty cell is seeded with "01" and marked Uncorrect, so the parse step below
                // runs for it too.
                cell.Value = "01";
                cell.Status = UnitState.Uncorrect;
            }

            if (cell.Status == UnitState.Uncorrect)
            {
                // Appends the character just before the caret, taken from the raw input value, to
                // the cell text. With the caret at position zero nothing is appended.
                if (start > 0)
                {
                    // Example: with "01" seeded and the caret at 5, the character at index 4 of
                    // the raw value is appended, giving "01" plus that character.
                    cell.Value += eventArgs.value.ToString()[start - 1];
                }
                // The whole mask text is parsed, not only the edited cell. On success it becomes
                // the new LastCorrectValue.
                if (System.DateTime.TryParse(this.mask.ToMask(), CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat, DateTimeStyles.AdjustToUniversal, out DateTime correctDate))
                {
                    this.mask.LastCorrectValue = correctDate;
                    if (!this.notifyUserchanges)
                    {
                        return;
                    }

                    // Goes around the setter, so the mask keeps its cells and the text is not
                    // rewritten, but the change is still raised.
                    this.SetValue(ref this.selectedDate, new DateTime?(correctDate), null, nameof(SelectedDate));
                    this.OnValueChanged(null);
                }
                else
                {
                    // On a failed parse the date and text return to LastCorrectValue. The cell
                    // with the same format is reselected and marked Enpty.
                    this.SelectedDate = new DateTime?(this.mask.LastCorrectValue);
                    MaskUnit correctCell = this.mask.GetCell(cell.Format) as MaskUnit;
                    DateAndTimeRangeInfo rangeInfo = this.mask.GetRange(correctCell.Format);
                    this.mask.SelectCell(correctCell);
                    (this.mask.SelectedCell as MaskUnit).Status = UnitState.Enpty;
                    this.BindedObject.UpdateHtml(elementId, HtmlAction.AssignFunction, $"{elementId}.setSelectionRange({rangeInfo.Start},{rangeInfo.End})");
                }
            }
        }

        private void Valuetextbox_MouseWheel(string elementId, object args)
        {
            if (!(args is ExpandoObject eobject))
            {
                return;
            }

            dynamic eventArgs = eobject;
            int delta = (int)eventArgs.deltaY;
            // Negative deltaY, from scrolling up, gives +1. Zero or positive gives -1.
            var shift = delta < 0 ? 1 : -1;
            this.Valuetextbox_Commit(elementId, shift);
        }

        private void Valuetextbox_KeyDown(string elementId, object args)
        {
            if (!(args is ExpandoObject eobject))
            {
                return;
            }

            dynamic eventArgs = eobject;
            int keyCode = (int)eventArgs.keyCode;
            if (keyCode == Backspace || keyCode == Delete)
            {
                // Backspace and Delete only set the flag. Processing goes on, but none of the
                // later branches match these codes.
                this.replace = true;
            }

            if (keyCode == ArrowLeft || keyCode == ArrowRight)
            {
                if (this.mask.SelectedCell == null)
                {
                    return;
                }

                string format = (this.mask.SelectedCell as MaskUnit).Format;
                // Any incomplete input is dropped by repainting LastCorrectValue before the caret
                // moves.
                this.SelectedDate = new DateTime?(this.mask.LastCorrectValue);
                MaskUnit correctCell = this.mask.GetCell(format) as MaskUnit;
                DateAndTimeRangeInfo rangeInfo = this.mask.GetRange(format);
                int newSelectionStartIndex = 0;
                if (keyCode == ArrowLeft)
                {
                    // Example: for a cell spanning 3 to 5, Left probes position 2 and Right probes
                    // 6. If no cell is found there, the ?? keeps the current cell.
                    newSelectionStartIndex = rangeInfo.Start - 1;
                }
                else if (keyCode == ArrowRight)
                {
                    newSelectionStartIndex = rangeInfo.End + 1;
                }

                MaskUnit newCorrectCell = (this.mask.GetCell(newSelectionStartIndex) as MaskUnit) ?? correctCell;
                DateAndTimeRangeInfo newRangeInfo = this.mask.GetRange(newCorrectCell.Format);
                this.mask.SelectCell(newCorrectCell);
                this.BindedObject.UpdateHtml(elementId, HtmlAction.AssignFunction, $"{elementId}.setSelectionRange({newRangeInfo.Start},{newRangeInfo.End})");
                return;
            }

            if (keyCode == ArrowUp || keyCode == ArrowDown)
            {
                // ArrowUp adds one to the selected cell and ArrowDown subtracts one, both through
                // Valuetextbox_Commit.
                var shift = keyCode == ArrowUp ? 1 : -1;
                this.Valuetextbox_Commit(elementId, shift);
                return;
            }

            // Other keys are handled only while the selected cell has the "tt" format, meaning the
            // AM/PM designator.
            if (!(this.mask.SelectedCell is MaskUnit unit) || unit.Format != "tt")
            {
                return;
            }

            char key = (char)keyCode;
            // The key code is compared as a character with the first letter of the opposite
            // designator. For example, with "AM" and "PM", key 65 ('A') while the cell shows "PM"
            // shifts the cell by +1. Pressing the letter already shown does nothing.
            if (CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat.AMDesignator[0] == key && unit.Value == CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat.PMDesignator)
            {
                this.Valuetextbox_Commit(elementId, 1);
            }
            else if (CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat.PMDesignator[0] == key && unit.Value == CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat.AMDesignator)
            {
                this.Valuetextbox_Commit(elementId, 1);
            }
        }

        /// <summary>
        /// Adds shift to the selected cell's part of the date. It does nothing unless the mask has
        /// correct dates and the selected cell IsScrollable.
        /// </summary>
        private void Valuetextbox_Commit(string elementId, int shift)
        {
            if (!this.mask.HasCorrectDates())
            {
                return;
            }

            if (!this.mask.SelectedCell.IsScrollable)
            {
                return;
            }

            MaskUnit unit = this.mask.SelectedCell as MaskUnit;
            // UpdateDateTime returns the shifted date. Assigning it repaints the text, and it is
            // also stored as LastCorrectValue so a later failed edit reverts to it.
            this.SelectedDate = new DateTime?(this.mask.UpdateDateTime(unit.Format, shift));
            this.mask.LastCorrectValue = this.SelectedDate.Value;
            // The cell is looked up again by format after the repaint, then reselected and
            // highlighted so repeated wheel or arrow steps keep acting on the same cell.
            var cell = this.mask.GetCell(unit.Format) as MaskUnit;
            DateAndTimeRangeInfo rangeInfo = this.mask.GetRange(cell.Format);
            this.mask.SelectCell(cell);
            this.BindedObject.UpdateHtml(elementId, HtmlAction.AssignFunction, $"{elementId}.setSelectionRange({rangeInfo.Start},{rangeInfo.End})");

        }

        private void Valuetextbox_Paste(string elementId, object args)
        {
            // The pasted content in args is not read. The text is reset to the last correct date
            // and the mask refreshed.
            this.SelectedDate = new DateTime?(this.mask.LastCorrectValue);
            this.mask.UpdateMask();
        }

        private void OnDateSelected(DateTime date)
        {
            // Goes through the setter, so the mask, the HTML text and value-change notification
            // all follow a date picked in the lookup plugin.
            this.SelectedDate = new DateTime?(date);
        }
    }
}
