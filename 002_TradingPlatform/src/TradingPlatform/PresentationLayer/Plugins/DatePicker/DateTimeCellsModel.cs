/*
 * Splits a DateTime into an ordered list of cells for a date picker, each holding part of the
 * culture-formatted text, with value cells and separator cells in between. Fill rebuilds the list
 * from a value and the Format. GetText joins the cell values back into one string, and ChangeValue
 * parses that string to step one part by a delta. The position and format lookups map a caret
 * offset or format token to a cell or a character span. SelectedCell is kept pointing at a value
 * cell so its status can be reset on the next selection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    internal sealed class DateTimeCellsModel
    {
        private readonly string dateTimeSeparator;

        public DateTimeCell SelectedCell { get; set; }

        public DatePickerFormat Format { get; set; }

        public List<DateTimeCell> Cells { get; set; }

        /// <summary>
        /// Set only by Fill, to the value the cells were last built from.
        /// </summary>
        public DateTime LastCorrectValue { get; set; }

        public DateTimeCellsModel(DatePickerFormat format, string dateTimeSeparator = " ")
        {
            this.Cells = new List<DateTimeCell>();
            this.Format = format;
            this.dateTimeSeparator = dateTimeSeparator;
        }

        internal void Fill(DateTime value)
        {
            // A new list is built, not cleared, so cells handed out earlier stay intact.
            // ClearSelection can still reset the old selected cell's status.
            this.Cells = new List<DateTimeCell>();
            this.LastCorrectValue = value;
            this.ClearSelection();

            if (this.Format == DatePickerFormat.Date)
            {
                this.Cells.AddRange(this.CreateDateCells(value));
                return;
            }

            // Date cells come first, then one separator cell holding dateTimeSeparator, then time
            // cells. A Format matching no branch leaves Cells empty.
            if (this.Format == DatePickerFormat.DateTime || this.Format == DatePickerFormat.LongDateTime)
            {
                bool longTime = this.Format == DatePickerFormat.LongDateTime;
                this.Cells.AddRange(this.CreateDateCells(value));
                this.Cells.Add(new DateTimeSeparatorCell(this.dateTimeSeparator));
                this.Cells.AddRange(this.CreateTimeCells(value, longTime));
                return;
            }

            if (this.Format == DatePickerFormat.Time || this.Format == DatePickerFormat.LongTime)
            {
                bool longTime = this.Format == DatePickerFormat.LongTime;
                this.Cells.AddRange(this.CreateTimeCells(value, longTime));
            }
        }

        private List<DateTimeCell> CreateTimeCells(DateTime value, bool longTime)
        {
            // Pattern, text and separator all come from the process-wide default UI culture, the
            // same culture ChangeValue parses with. This lets GetText round-trip.
            CultureInfo culture = CultureInfo.DefaultThreadCurrentUICulture;
            string pattern = longTime ? culture.DateTimeFormat.LongTimePattern : culture.DateTimeFormat.ShortTimePattern;
            string text = value.ToString(pattern, culture);

            // Only the first character of the culture's time separator is used for splitting.
            return CreateCells(pattern, text, culture.DateTimeFormat.TimeSeparator[0]);
        }

        private List<DateTimeCell> CreateDateCells(DateTime value)
        {
            CultureInfo culture = CultureInfo.DefaultThreadCurrentUICulture;
            string pattern = culture.DateTimeFormat.ShortDatePattern;
            string text = value.ToString(pattern, culture);

            return CreateCells(pattern, text, culture.DateTimeFormat.DateSeparator[0]);
        }

        /// <summary>
        /// Splits pattern and text by the same separator and pairs the pieces by index. A piece
        /// containing spaces is split again into words, with separator cells between them. For
        /// example, pattern "h:mm tt", text "9:05 PM" and ':' give h/9, ":", mm/05, separator,
        /// tt/PM.
        /// </summary>
        private static List<DateTimeCell> CreateCells(string pattern, string text, char separator)
        {
            var cells = new List<DateTimeCell>();
            string[] patternParts = pattern.Split(separator);
            string[] textParts = text.Split(separator);

            for (int i = 0; i < patternParts.Length; i++)
            {
                string[] patternWords = patternParts[i].Split(' ');
                string[] textWords = textParts[i].Split(' ');

                if (patternWords.Length > 1)
                {
                    for (int k = 0; k < patternWords.Length; k++)
                    {
                        cells.Add(new DateTimeValueCell(patternWords[k], textWords[k]));

                        if (k != patternWords.Length - 1)
                            cells.Add(new DateTimeSeparatorCell(j.ll.걪()));
                    }
                }
                else
                {
                    cells.Add(new DateTimeValueCell(patternParts[i], textParts[i]));
                }

                if (i != patternParts.Length - 1)
                    cells.Add(new DateTimeSeparatorCell(separator.ToString()));
            }

            return cells;
        }

        internal string GetText()
        {
            var text = new StringBuilder();

            foreach (DateTimeCell cell in this.Cells)
                text.Append(cell.Value);

            return text.ToString();
        }

        /// <summary>
        /// Walks the cells, adding up text length, and returns the first value cell whose running
        /// end reaches position. With "12","/","05", position 2 gives "12", and position 3 skips
        /// "/" to give "05". A position past the end gives null.
        /// </summary>
        internal DateTimeCell GetCellAtPosition(int position)
        {
            var text = new StringBuilder();

            foreach (DateTimeCell cell in this.Cells)
            {
                text.Append(cell.Value);

                if (text.Length >= position && !(cell is DateTimeSeparatorCell))
                    return cell;
            }

            return null;
        }

        internal void SelectCell(DateTimeCell cell)
        {
            if (cell == null)
                return;

            this.ClearSelection();
            // Only value cells can be selected, because the cast below sets their Status.
            this.SelectedCell = cell as DateTimeValueCell;
            (this.SelectedCell as DateTimeValueCell).Status = DateTimeCellStatus.Selected;
        }

        internal void ClearSelection()
        {
            if (this.SelectedCell != null)
                (this.SelectedCell as DateTimeValueCell).Status = DateTimeCellStatus.Normal;

            this.SelectedCell = null;
        }

        /// <summary>
        /// True only when a cell is held and its status is not Normal.
        /// </summary>
        internal bool HasSelectedCell()
        {
            if (this.SelectedCell == null)
                return false;

            return (this.SelectedCell as DateTimeValueCell).Status != DateTimeCellStatus.Normal;
        }

        internal DateTime ChangeValue(string format, int delta)
        {
            // Text that does not parse yields DateTime.MinValue, so callers can tell a failed step
            // from a real value.
            if (!DateTime.TryParse(this.GetText(), CultureInfo.DefaultThreadCurrentUICulture.DateTimeFormat, DateTimeStyles.AdjustToUniversal, out DateTime current))
                return DateTime.MinValue;

            DateTime result = current;

            // Only the first branch whose token appears in format runs. The order of the checks
            // decides which part changes.
            if (format.Contains(j.ll.걤걚()))
            {
                DateTime shifted = current.AddDays(delta);
                // Only the day comes from the shifted value, so the day wraps inside the current
                // month. For example, Jan 31 plus 1 gives Jan 1.
                result = new DateTime(current.Year, current.Month, shifted.Day, current.Hour, current.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걦()))
            {
                DateTime shifted = current.AddMonths(delta);
                // The month wraps without changing the year, and the day is clamped to the new
                // month's length. For example, Jan 31 plus 1 gives Feb 28 in a non-leap year.
                int day = Math.Min(current.Day, DateTime.DaysInMonth(current.Year, shifted.Month));
                result = new DateTime(current.Year, shifted.Month, day, current.Hour, current.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걩걸()))
            {
                DateTime shifted = current.AddYears(delta);
                // The day is clamped for the target year. For example, Feb 29, 2024 plus 1 gives
                // Feb 28, 2025.
                int day = Math.Min(current.Day, DateTime.DaysInMonth(shifted.Year, current.Month));
                result = new DateTime(shifted.Year, current.Month, day, current.Hour, current.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걤걲()) || format.Contains(j.ll.걩걜()))
            {
                DateTime shifted = current.AddHours(delta);
                // Only the hour is taken from the shifted value, so 23:00 plus 1 gives 00:00 on
                // the same date.
                result = new DateTime(current.Year, current.Month, current.Day, shifted.Hour, current.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걩걊()))
            {
                DateTime shifted = current.AddMinutes(delta);
                result = new DateTime(current.Year, current.Month, current.Day, current.Hour, shifted.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걩결()))
            {
                // Each step moves twelve hours while keeping the date and minutes. For example,
                // 09:30 plus 1 gives 21:30.
                DateTime shifted = current.AddHours(delta * 12);
                result = new DateTime(current.Year, current.Month, current.Day, shifted.Hour, current.Minute, current.Second);
            }
            else if (format.Contains(j.ll.걩겔()))
            {
                DateTime shifted = current.AddSeconds(delta);
                result = new DateTime(current.Year, current.Month, current.Day, current.Hour, current.Minute, shifted.Second);
            }

            return result;
        }

        /// <summary>
        /// Matches by substring on the cell's Format and returns the first match, or null if none.
        /// </summary>
        internal DateTimeCell FindCell(string format)
        {
            foreach (DateTimeCell cell in this.Cells)
            {
                if (cell is DateTimeSeparatorCell)
                    continue;

                if (cell is DateTimeValueCell valueCell && valueCell.Format.Contains(format))
                    return valueCell;
            }

            return null;
        }

        /// <summary>
        /// Returns the start and end character offsets of the first value cell whose Format
        /// contains format. With "12","/","05" and a match on the second value cell, the range is 3
        /// to 5.
        /// </summary>
        internal CellRange GetCellRange(string format)
        {
            int start = 0;
            int end = 0;

            foreach (DateTimeCell cell in this.Cells)
            {
                start = end;
                end += cell.Value.Length;

                if (cell is DateTimeSeparatorCell)
                    continue;

                if (cell is DateTimeValueCell valueCell && valueCell.Format.Contains(format))
                    break;
            }

            return new CellRange(start, end);
        }
    }
}
