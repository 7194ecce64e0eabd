/*
 * Builds a column filter popup from the TableFilterMenu found in the plugin's parameters. Populate
 * titles the window with the column name and calls ShowMenu, which picks fields by the menu's
 * runtime type. Each control's ValueChanged writes straight into the menu and invokes its
 * callback, so there is no apply step. All controllers share one list, which Dispose frees before
 * raising MenuClosed. ShowMenu is static and takes its page and list from the caller, so that
 * caller owns disposing the controllers it gets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// A table column's filter (Plugin.TABLE_FILTER_MENU), and the columns an alert's cell colouring
    /// colours ("MARS QuikView", its column button's list): the menu the table hands over, on the page
    /// through the platform's check box and text box controllers. A text column's values to let
    /// through and a text they contain, a number column's range, a date column's period; each change
    /// goes back to the menu at once, and Clear takes the column's filter off.
    /// </summary>
    internal sealed class FilterPopupPlugin : PagePlugin
    {
        /// <summary>
        /// Raised as the menu closes; the column button listens to it once the menu is closing.
        /// </summary>
        private const string MenuClosed = "MenuClosed";

        /// <summary>
        /// Every check box and text box made for the menu, kept only so Dispose can free them.
        /// </summary>
        private readonly List<ViewController> controllers = new List<ViewController>();

        public override Size DefaultSize => new Size(260, 420);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            // Set before the menu lookup, so MenuClosed is declared even when no menu is found and
            // Dispose still raises it.
            this.PluginInfo.SupportedEvents = new[] { MenuClosed };
            var menu = Find<TableFilterMenu>(args);
            // Without a menu the popup keeps its default title, shows no fields and has no Clear
            // button.
            if (menu == null)
                return;
            this.CustomTitle = menu.ColumnName;
            ShowMenu(this.Page, menu, this.controllers);
            if (menu.AllowCancelFilteringButton)
                this.AddButton("filter_clear", loc._("Clear"), () =>
                {
                    // The window closes before ClearRequested runs.
                    this.Window.Close(PluginClosingContext.User);
                    menu.ClearRequested?.Invoke();
                });
        }

        internal static void ShowMenu(IHtmlBindable page, TableFilterMenu menu, List<ViewController> controllers)
        {
            // A menu of any other type matches no case and adds no controls.
            switch (menu)
            {
                case TableStringFilterMenu strings:
                    Field(page, "filter_contains", loc._("Contains"), strings.FilterString, controllers, text => strings.FilterStringChanged?.Invoke(text));
                    // Element ids follow the item's index, so the third item binds to
                    // "filter_item2"; the page must have one such element per item.
                    for (int i = 0; i < strings.Items.Count; i++)
                    {
                        // A fresh local on each pass, so each handler updates its own item;
                        // capturing i would leave every handler with the final index.
                        TableStringFilterMenuItem item = strings.Items[i];
                        var box = new CheckBoxViewController(page, "filter_item" + i);
                        box.Initialize();
                        box.Populate();
                        box.Label = item.Key;
                        box.Checked = item.IsChecked;
                        // Subscribed after Label and Checked are set, so if those setters raise
                        // ValueChanged, the initial state is not sent back to the menu.
                        box.ValueChanged += sender =>
                        {
                            // The item is updated before ItemCheckedChanged, so the listener reads
                            // the new state.
                            item.IsChecked = box.Checked;
                            strings.ItemCheckedChanged?.Invoke(item);
                        };
                        controllers.Add(box);
                    }
                    break;
                case TableNumberFilterMenu numbers:
                    // The lower bound is inclusive and the upper exclusive, as the labels say.
                    Field(page, "filter_from", loc._("From (at least)"), numbers.MoreEqualThan?.ToString(CultureInfo.InvariantCulture), controllers, text =>
                    {
                        // Invariant parsing with NumberStyles.Number turns "1,000.5" into 1000.5;
                        // empty or unparsable text sets the bound to null, which removes it rather
                        // than keeping the old value.
                        numbers.MoreEqualThan = decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal from) ? from : null;
                        numbers.ValueChanged?.Invoke();
                    });
                    Field(page, "filter_to", loc._("To (less than)"), numbers.LessThan?.ToString(CultureInfo.InvariantCulture), controllers, text =>
                    {
                        numbers.LessThan = decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal to) ? to : null;
                        numbers.ValueChanged?.Invoke();
                    });
                    break;
                case TableDateFilterMenu dates:
                    Field(page, "filter_start", loc._("From"), dates.StartDate?.ToString(CultureInfo.InvariantCulture), controllers, text =>
                    {
                        // Parsed with the same invariant culture the value was shown in, so an
                        // unedited value round-trips; bad or empty text clears the date.
                        dates.StartDate = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime start) ? start : null;
                        dates.ValueChanged?.Invoke();
                    });
                    Field(page, "filter_end", loc._("To"), dates.EndDate?.ToString(CultureInfo.InvariantCulture), controllers, text =>
                    {
                        dates.EndDate = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime end) ? end : null;
                        dates.ValueChanged?.Invoke();
                    });
                    break;
            }
        }

        private static void Field(IHtmlBindable page, string id, string label, string text, List<ViewController> controllers, Action<string> changed)
        {
            var field = new TextBoxViewController(page, id);
            field.Initialize();
            field.Populate();
            field.Label = label;
            // A null value shows as an empty box.
            field.Text = text ?? string.Empty;
            // Reads field.Text at the time of the event, so the callback always gets the current
            // text.
            field.ValueChanged += sender => changed(field.Text);
            controllers.Add(field);
        }

        public override void Dispose()
        {
            this.controllers.ForEach(c => c.Dispose());
            // Raised after the controllers are freed but before base.Dispose, while the plugin can
            // still raise events.
            this.RizeEvent(MenuClosed);
            base.Dispose();
        }
    }
}
