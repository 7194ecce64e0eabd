/*
 * Turns a chart command into a native menu item whose click runs the command through the given
 * processor. The item copies the command's visibility and enabled state, and a checkable command
 * also gets its current active state as the check mark.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Extensions
{
    public static class ChartCommandExtensions
    {
        public static NativeMenuItem ToNativeMenuItem(this IChartCommand command, IChartCommandProcessor commandProcessor,
            NativeMenuClickType clickType = NativeMenuClickType.Close, string text = null)
        {
            // A non-null text argument replaces the command's visual name, and either value goes
            // through loc._ before it is shown.
            var nativeMenuItem = new NativeMenuItem
            {
                Text = loc._(text ?? command.VisualName, null, ""),
                Visible = command.Visible,
                Enabled = command.Enabled,
                Action = item => commandProcessor.ExecuteCommand(command),
                ClickType = clickType
            };

            if (command is ICheckable commandCheckable)
            {
                nativeMenuItem.IsCheckable = true;
                nativeMenuItem.Checked = commandCheckable.IsActive;
            }

            return nativeMenuItem;
        }
    }
}
