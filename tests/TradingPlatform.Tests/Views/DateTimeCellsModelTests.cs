/*
 * Checks how DateTimeCellsModel splits a date into cells under the en-US UI culture. It finds the
 * cell at a caret position, selects that cell and reports a cell's character range.
 */
using System;
using System.Globalization;
using TradingPlatform.PresentationLayer;
using TradingPlatform.PresentationLayer.Plugins.DatePicker;
using Xunit;

namespace TradingPlatform.Tests.Views
{
    public class DateTimeCellsModelTests
    {
        [Fact]
        public void SplitsADateIntoItsValuesAndFindsTheValueUnderTheCaret()
        {
            var previous = CultureInfo.DefaultThreadCurrentUICulture;
            // The culture fixes the text to month/day/year, so the positions expected below hold
            // only under en-US.
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            try
            {
                var model = new DateTimeCellsModel(DatePickerFormat.Date);
                model.Fill(new DateTime(2024, 3, 15));

                Assert.Equal("3/15/2024", model.GetText());

                // Position 3 lies in "15"; a caret on the separator goes on to the next value.
                var day = model.GetCellAtPosition(3);
                Assert.Equal("15", day.Value);
                Assert.Same(day, model.GetCellAtPosition(2));

                model.SelectCell(day);
                Assert.True(model.HasSelectedCell());

                var range = model.GetCellRange("d");
                // In "3/15/2024" the day takes indices 2 and 3, so its range runs from 2 to an
                // exclusive end of 4.
                Assert.Equal(2, range.Start);
                Assert.Equal(4, range.End);
            }
            finally
            {
                // Restoring the previous default keeps the culture change from reaching other
                // tests.
                CultureInfo.DefaultThreadCurrentUICulture = previous;
            }
        }
    }
}
