// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The drawing templates of the platform (saved settings of a kind of drawing; a template's group names its
    /// drawing type) and the requests that the drawing screens make of the shell: to show a drawing's settings,
    /// to apply a template to the drawing panel.
    /// </summary>
    public class TradingManager
    {
        private readonly List<IChartObjectTemplate> templates = new List<IChartObjectTemplate>();

        private TradingManager()
        {
        }

        public static TradingManager Instance { get; } = new TradingManager();

        /// <summary>For the shell: show the settings of a drawing, starting from a template's if one is given.</summary>
        public event Action<IChartObjectTemplate, IDrawing> DrawingSettingsRequested;

        /// <summary>For the shell: new drawings of the template's kind take the template's settings.</summary>
        public event Action<IChartObjectTemplate> TemplateAppliedToDrawingPanel;

        /// <summary>The templates saved for a kind of drawing.</summary>
        public IList<IChartObjectTemplate> GetDrawingElements(DrawingType type)
        {
            lock (this.templates)
                return this.templates.Where(t => t.Group == type.GetDescription()).ToList();
        }

        /// <summary>Saves a template.</summary>
        public void AddNewTemplate(IChartObjectTemplate template)
        {
            lock (this.templates)
            {
                if (!this.templates.Contains(template))
                    this.templates.Add(template);
            }
        }

        public void ApplyTemplateToDrawingPanel(IChartObjectTemplate template) => this.TemplateAppliedToDrawingPanel?.Invoke(template);

        public void ShowDrawingSettingsForm(IDrawing drawing) => this.DrawingSettingsRequested?.Invoke(null, drawing);

        public void ShowDrawingSettingsForm(IChartObjectTemplate template, IDrawing drawing) => this.DrawingSettingsRequested?.Invoke(template, drawing);
    }
}
