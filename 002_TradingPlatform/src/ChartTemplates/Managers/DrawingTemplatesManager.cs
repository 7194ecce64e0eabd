/*
 * Template manager for chart drawings that files templates under the description text of each
 * DrawingType, so each drawing type maps to one group. A single shared instance is created on the
 * first access to Instance. The entry points turn a drawing into its group key and hand the work
 * to the base manager. The background load walks every DrawingType value and loads one group per
 * value until the token is cancelled.
 */
using System;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartTemplates.Managers
{
    internal class DrawingTemplatesManager : ChartTemplates.TemplatesManager
    {
        protected override string NotificationHeader => loc._(j.ll.걺겔(), null, j.ll.걺걏());

        private static DrawingTemplatesManager instance;

        internal static DrawingTemplatesManager Instance
        {
            get
            {
                instance ??= new DrawingTemplatesManager();
                return instance;
            }
        }

        public DrawingTemplatesManager()
            : base(TemplateType.Chart)
        {
        }

        internal ChartTemplates.ChartObjectTemplate[] GetTemplates(DrawingType drawingType) => base.GetTemplates(drawingType.GetDescription());

        internal void SetAsDefault(IDrawing drawing)
        {
            // Drawings that do not implement ISetAsDefault are ignored without notice.
            if (drawing is ISetAsDefault setAsDefault)
            {
                base.SetAsDefault(drawing.Type.GetDescription(), setAsDefault.DefaultSetting);
            }
        }

        internal void SaveAsTemplate(IDrawing drawing)
        {
            // Only drawings implementing ISaveAsTemplate open the save dialog, and their
            // DefaultSetting is what gets stored as the template.
            if (drawing is ISaveAsTemplate saveAsTemplate)
            {
                base.SaveAsTemplate(drawing.Type.GetDescription(), saveAsTemplate.DefaultSetting);
            }
        }

        protected override void LoadTemplates(CancellationToken token)
        {
            foreach (var drawingType in Enum.GetValues(typeof(DrawingType)).Cast<DrawingType>().ToArray())
            {
                if (token.IsCancellationRequested)
                    break;

                base.LoadGroup(drawingType.GetDescription(), token);
            }
        }
    }
}
