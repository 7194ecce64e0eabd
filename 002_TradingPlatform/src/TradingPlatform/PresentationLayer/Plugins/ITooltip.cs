/*
 * Gives a control a tooltip text that can be read and written.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

public interface ITooltip
{
    string ToolTip { get; set; }
}
