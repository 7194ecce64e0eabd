namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using 걼;
    using TradingPlatform.PresentationLayer.Plugins.Tables;
    using MaskUnit=걼.FormattedValue;
    using UnitState=걼.걼겠;
    /// <summary>
    /// The text of a date/time input split into units (day, month, hour ... as the culture's pattern
    /// writes them) and the separators between them. The input edits one unit at a time; the mask
    /// keeps the last date that all units made up together.
    /// </summary>
    internal class DateAndTimeMask
    {
        private readonly DateTimeFormatInfo formatInfo;
        private readonly List<EditableValue> cells = new List<EditableValue>();
        private DatePickerFormat format;

        public DateAndTimeMask(DatePickerFormat format, DateTimeFormatInfo formatInfo)
        {
            this.formatInfo = formatInfo ?? CultureInfo.CurrentUICulture.DateTimeFormat;
            this.format = format;
            LastCorrectValue = DateTime.Now;
            Build(LastCorrectValue);
        }

        public DatePickerFormat Format
        {
            get => format;
            set
            {
                format = value;
                Build(LastCorrectValue);
            }
        }

        /// <summary>
        /// The last date that the units made up.
        /// </summary>
        public DateTime LastCorrectValue { get; set; }

        public EditableValue SelectedCell { get; private set; }

        private string Pattern
        {
            get
            {
                switch (format)
                {
                    case DatePickerFormat.Time:
                        return formatInfo.ShortTimePattern;
                    case DatePickerFormat.LongTime:
                        return formatInfo.LongTimePattern;
                    case DatePickerFormat.DateTime:
                        return formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern;
                    case DatePickerFormat.LongDateTime:
                        return formatInfo.ShortDatePattern + " " + formatInfo.LongTimePattern;
                    default:
                        return formatInfo.ShortDatePattern;
                }
            }
        }

        /// <summary>
        /// Splits the pattern into runs of one format letter (units) and the text between them
        /// (separators), with the units written from the date.
        /// </summary>
        private void Build(DateTime value)
        {
            string selectedFormat = (SelectedCell as MaskUnit)?.Format;
            cells.Clear();

            string pattern = Pattern;
            int i = 0;
            while (i < pattern.Length)
            {
                char c = pattern[i];
                int j = i + 1;
                if (char.IsLetter(c))
                {
                    while (j < pattern.Length && pattern[j] == c)
                        j++;
                    string token = pattern.Substring(i, j - i);
                    cells.Add(new MaskUnit(token, value.ToString(token.Length == 1 ? "%" + token : token, formatInfo)));
                }
                else
                {
                    while (j < pattern.Length && !char.IsLetter(pattern[j]))
                        j++;
                    cells.Add(new SeparatorListItem(pattern.Substring(i, j - i).Replace("'", string.Empty)));
                }
                i = j;
            }

            SelectedCell = selectedFormat != null ? GetCell(selectedFormat) : null;
        }

        /// <summary>
        /// The mask's text.
        /// </summary>
        public string ToMask()
        {
            var text = new StringBuilder();
            foreach (var cell in cells)
                text.Append(cell.Value);
            return text.ToString();
        }

        /// <summary>
        /// The unit at a position of the text (a position on a separator gives the unit before it).
        /// </summary>
        public EditableValue GetCell(int position)
        {
            int start = 0;
            MaskUnit previous = null;
            foreach (var cell in cells)
            {
                int end = start + (cell.Value?.Length ?? 0);
                if (cell is MaskUnit unit)
                {
                    if (position >= start && position <= end)
                        return unit;
                    previous = unit;
                }
                else if (position >= start && position < end)
                {
                    return previous ?? cells.OfType<MaskUnit>().FirstOrDefault();
                }
                start = end;
            }
            return previous;
        }

        public EditableValue GetCell(string unitFormat) => cells.OfType<MaskUnit>().FirstOrDefault(unit => unit.Format == unitFormat);

        public DateAndTimeRangeInfo GetRange(string unitFormat)
        {
            int start = 0;
            foreach (var cell in cells)
            {
                int length = cell.Value?.Length ?? 0;
                if (cell is MaskUnit unit && unit.Format == unitFormat)
                    return new DateAndTimeRangeInfo(start, start + length);
                start += length;
            }
            return new DateAndTimeRangeInfo(0, 0);
        }

        /// <summary>
        /// True while no unit is empty or holds a value being typed.
        /// </summary>
        public bool HasCorrectDates() => cells.OfType<MaskUnit>().All(unit => !Equals(unit.Status, UnitState.Enpty) && !Equals(unit.Status, UnitState.Uncorrect));

        public void SelectCell(EditableValue cell) => SelectedCell = cell;

        public void SetDate(DateTime date)
        {
            LastCorrectValue = date;
            Build(date);
        }

        /// <summary>
        /// Moves the last correct date by shift steps of the unit (a day, a month, an hour ...) and
        /// writes the units anew.
        /// </summary>
        public DateTime UpdateDateTime(string unitFormat, int shift)
        {
            var date = LastCorrectValue;
            switch (unitFormat?.Length > 0 ? unitFormat[0] : ' ')
            {
                case 'y':
                    date = date.AddYears(shift);
                    break;
                case 'M':
                    date = date.AddMonths(shift);
                    break;
                case 'd':
                    date = date.AddDays(shift);
                    break;
                case 'h':
                case 'H':
                    date = date.AddHours(shift);
                    break;
                case 'm':
                    date = date.AddMinutes(shift);
                    break;
                case 's':
                    date = date.AddSeconds(shift);
                    break;
                case 't':
                    date = date.AddHours(12 * shift);
                    break;
            }

            SetDate(date);
            return date;
        }

        /// <summary>
        /// Writes the units from the last correct date again, dropping what was being typed.
        /// </summary>
        public void UpdateMask() => Build(LastCorrectValue);
    }
}
