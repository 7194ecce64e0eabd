namespace TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

/// <summary>
/// Represents a button that changes a setting of the selected drawing through a chart command.
/// </summary>
internal abstract class ToolButtonWithCommand : ToolButton
{
    private protected void UpdateSetting(string settingName, object value)
    {
        // Does nothing when no single drawing is selected.
        var dataCacheTool = this.ToolView?.dataCacheTool;
        if (dataCacheTool == null)
        {
            return;
        }

        var settings = dataCacheTool.Settings;
        // The settings are updated and then passed through the command processor, so the change
        // goes through the chart's command handling.
        settings.UpdateItemValue(settingName, value);

        this.Renderer.Chart.CommandProcessor.ExecuteCommand(new SetDrawingSettingsChartCommand(dataCacheTool.GetRelatedCollection(this.Renderer.Chart), dataCacheTool, settings));
    }
}
