using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.Start.Shell;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The small editors the chart's order entry and the toolbars open by name, and the alerts the platform raises.
    /// </summary>
    internal sealed partial class StartApplication
    {
        /// <summary>
        /// "SelectorPlugin" (a menu of choices under "Selector") and "Context Menu" (the chart order
        /// box's pickers: the menu under "Parameter") are shown as a context menu at their position,
        /// or at the mouse where they have none; "EditBoxPlugin" (a number setting under
        /// "Selector") as a number box that hands the value entered to the "Action", and the order box's
        /// "Text Box Handler" (its setting under "Parameter") as one that hands it to the "Handler"; the
        /// edit box the ladder's comments, a table cell and a chart button open under a hidden name (a
        /// number or string setting) as one that hands it to the Action under its hidden key (their
        /// CommandCallback wants the editor as a plugin, which the box is not: it is not called).
        /// </summary>
        private bool OpenEditor(ApplicationCommandOpenPlugin command)
        {
            // A toolbar's combo box: its items as a native list under it; the toolbar learns when it closes.
            if (command.Name == "ComboboxPopupForm")
            {
                this.factory.DisplayComboBox(command.Parameters.GetValue<List<ComboItem>>("items"), command.Parameters.GetValue<Point>("parentPoint"), command.Parameters.GetValue<Size>("size"), () => command.CommandCallback?.Invoke(null));
                return true;
            }
            bool hidden = command.Name == j.ll.걳걱();
            if (command.Name != "SelectorPlugin" && command.Name != "EditBoxPlugin" && command.Name != "Context Menu" && command.Name != "Text Box Handler" && !hidden)
                return false;
            PluginParameters parameters = command.Parameters;
            Point position = parameters.GetValue("Position", parameters.GetValue("Location", parameters.GetValue(j.ll.겵(), Point.Empty)));
            if (position == Point.Empty)
                position = Control.MousePosition;
            switch (command.Name)
            {
                case "SelectorPlugin":
                case "Context Menu":
                    NativeContextMenu menu = parameters.GetValue<NativeContextMenu>(command.Name == "SelectorPlugin" ? "Selector" : "Parameter");
                    menu.Position = position;
                    this.factory.DisplayContextMenu(menu);
                    return true;
                default:
                    bool editBox = command.Name == "EditBoxPlugin";
                    new NumberBox(parameters.GetValue<SettingItem>(hidden ? j.ll.걉() : editBox ? "Selector" : "Parameter"), parameters.GetValue<Action<object>>(hidden ? j.ll.걼겓() : editBox ? "Action" : "Handler"))
                    {
                        Location = position,
                        Size = parameters.GetValue(hidden ? j.ll.겕겥() : "Size", new Size(110, 30)),
                    }.Show(this.mainWindow);
                    return true;
            }
        }

        /// <summary>
        /// An alert (a chart's alert line crossed, ...) is shown as a notification, its title and text
        /// as HTML shows them (a table alert hands them on HTML-encoded); it comes on the
        /// thread of the quote that raised it. One that hands an action (a table alert's order where
        /// the alert asks to confirm trading) asks Yes/No first (Confirmation).
        /// </summary>
        private void OnAlert(string message, string symbolName, string connectionName, Action action, string title) =>
            this.mainWindow.BeginInvoke(() =>
            {
                (message, title) = (System.Net.WebUtility.HtmlDecode(message), System.Net.WebUtility.HtmlDecode(title));
                if (action == null)
                {
                    // Like a timer's tick, a posted call runs past the factory's filter: the status
                    // text is laid out under the drawing lock.
                    lock (PresentationLayer.Renderers.BufferedGraphic.DrawingLock)
                        this.ShowNotification(new NotificationParameters { Title = title, Text = $"{message} ({symbolName})" });
                }
                else
                    this.ShowMessageBox(Confirmation($"{message} ({symbolName})", action));
            });

        /// <summary>
        /// The Yes/No question an alert's action waits for: Yes runs it, No drops it.
        /// </summary>
        private static MessageBoxParameters Confirmation(string message, Action action) => new MessageBoxParameters
        {
            Message = message,
            Buttons = MessageBoxButton.YesNo,
            Callback = result =>
            {
                if (result == MessageBoxResult.Yes)
                    action();
            },
        };
    }
}
