/*
 * Opens the drawing settings plugin for one drawing. That drawing is the ToolView passed in or,
 * failing that, the first hovered or selected tool in any chart window. Execute wraps the tool's
 * DataCacheTool in a DrawingCustomizableProvider and sends an ApplicationCommandOpenPlugin
 * carrying the provider, a localized title and the drawing id as marker. Settings written through
 * the provider go through the chart's command processor as SetDrawingSettingsChartCommand, so they
 * can be undone. Template and default actions go straight to the drawing.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;

using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Show selected drawing settings command.
/// </summary>
public class ShowSelectedDrawingSettingsChartCommand : IChartCommand
{
    private Chart chart;
    private ToolView toolView;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShowSelectedDrawingSettingsChartCommand"/> class.
    /// </summary>
    /// <param name="toolView">If not null, specified drawing will be used.</param>
    public ShowSelectedDrawingSettingsChartCommand(Chart chart, ToolView toolView)
    {
        this.chart = chart;
        this.toolView = toolView;
    }

    /// <summary>
    /// An explicit toolView always wins. Otherwise this is the first hovered or selected tool, or
    /// null when there is none, which hides and disables the command.
    /// </summary>
    private ToolView GetSelectedTool() => this.toolView ?? this.chart.AllWindowsHoverAndSelectedTools.FirstOrDefault();

    /// <inheritdoc />
    public bool Visible => this.GetSelectedTool() != null;
    /// <inheritdoc />
    public bool Enabled => this.GetSelectedTool() != null;
    /// <inheritdoc />
    public string VisualName => StringTable.DrawingSettings;

    /// <inheritdoc />
    public void Execute()
    {
        // The tool is used without a null check, so Execute requires that Enabled is true.
        var tool = this.GetSelectedTool();
        // A drawing that calculates the symbol's volumes (걼걳, the custom volume profile) takes
        // the symbol's volume type before its settings are shown; it is left unchanged when the
        // chart has no symbol.
        if (tool is global::걤.걼걳 higLowTool)
        {
            if (this.chart.Model.Symbol != null)
                higLowTool.SymbolVolumeType = this.chart.Model.Symbol.VolumeType;
        }

        // The provider is bound to this chart and to this drawing's data for the lifetime of the
        // settings window.
        var drawingCustomizableProvider = new DrawingCustomizableProvider(this.chart, tool.dataCacheTool);
        // The title is the localized format string filled with the localized tool title, both in
        // the drawing settings context. The marker is the drawing id, or null when the tool has no
        // data cache tool.
        Application.Instance.SendCommand(
            new ApplicationCommandOpenPlugin()
            {
                Name = StringTable.DrawingSettings,
                Parameters = new PluginParameters()
                    .Add(nameof(PluginOpenArgs.Customizable), drawingCustomizableProvider)
                    .Add(nameof(PluginOpenArgs.Title), string.Format(loc._(StringTable.DrawingSettingsTitleFormat, null, StringTable.DrawingSettingsContext), loc._(tool.Title, null, StringTable.DrawingSettingsContext))),
                Marker = tool.dataCacheTool?.Id
            });
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.chart = null;
        this.toolView = null;
    }

    /// <summary>
    /// Bridges the settings window to one drawing. Reads and template or default actions go to the
    /// drawing directly, while settings writes become undoable chart commands.
    /// </summary>
    private class DrawingCustomizableProvider : ICustomizable, ISaveAsTemplate, ISetAsDefault
    {
        private readonly Chart chart;
        private readonly DataCacheTool drawing;

        public IList<SettingItem> Settings
        {
            get => this.drawing.Settings;
            // Writes are not applied here. They go to the chart's command processor as a
            // SetDrawingSettingsChartCommand that uses the drawing's related collection, which
            // lets Undo and Redo find the drawing by id later.
            set => this.chart.CommandProcessor.ExecuteCommand(new SetDrawingSettingsChartCommand(this.drawing.GetRelatedCollection(this.chart), this.drawing, value));
        }

        public DrawingCustomizableProvider(Chart chart, DataCacheTool dataCacheTool)
        {
            this.chart = chart;
            this.drawing = dataCacheTool;
        }

        public IList<SettingItem> DefaultSetting => this.drawing.DefaultSetting;

        public void SetAsDefault()
        {
            this.drawing.SetAsDefault();
        }

        public void SaveAsTemplate()
        {
            this.drawing.SaveAsTemplate();
        }

        /// <summary>
        /// Templates are read from the drawing on each access rather than cached in the provider.
        /// </summary>
        public IChartObjectTemplate[] AvailableTemplates => this.drawing.AvailableTemplates;

        public void ApplyTemplate(IChartObjectTemplate template) => this.drawing.ApplyTemplate(template);

        public void RenameTemplate(IChartObjectTemplate template) => this.drawing.RenameTemplate(template);

        public void RemoveTemplate(IChartObjectTemplate template) => this.drawing.RemoveTemplate(template);
    }
}
