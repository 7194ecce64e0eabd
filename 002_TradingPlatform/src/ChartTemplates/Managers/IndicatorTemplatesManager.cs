/*
 * Template manager for chart indicators that uses the indicator name as the group key and
 * TemplateType.ChartIndicator as the storage type. A single shared instance is created on the
 * first use of Instance. Lookups, saving and setting defaults take a renderer and pass its Name to
 * the base manager. The background load reads the names of all indicators known to Core and loads
 * one group per name.
 */
using System.Linq;
using System.Threading;

using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartTemplates.Managers
{
    internal class IndicatorTemplatesManager : ChartTemplates.TemplatesManager
    {
        protected override string NotificationHeader => loc._(j.ll.걺겆(), null, j.ll.걺겻());

        private static IndicatorTemplatesManager instance;

        internal static IndicatorTemplatesManager Instance
        {
            get
            {
                instance ??= new IndicatorTemplatesManager();
                return instance;
            }
        }

        public IndicatorTemplatesManager()
            : base(TemplateType.ChartIndicator)
        {
        }

        /// <summary>
        /// A null renderer, or one with a null or empty Name, yields an empty array without any
        /// lookup.
        /// </summary>
        internal ChartTemplates.ChartObjectTemplate[] GetTemplates(ChartIndicatorRenderer renderer) => string.IsNullOrEmpty(renderer?.Name) ? new ChartTemplates.ChartObjectTemplate[] { } : base.GetTemplates(renderer.Name);

        internal void SetAsDefault(ChartIndicatorRenderer renderer)
        {
            if (renderer is ISetAsDefault setAsDefault)
            {
                base.SetAsDefault(renderer.Name, setAsDefault.DefaultSetting);
            }
        }

        internal void SaveAsTemplate(ChartIndicatorRenderer renderer)
        {
            if (renderer is ISaveAsTemplate saveAsTemplate)
            {
                base.SaveAsTemplate(renderer.Name, saveAsTemplate.DefaultSetting);
            }
        }

        protected override void LoadTemplates(CancellationToken token)
        {
            // The names are copied into an array first, so the loop runs over a snapshot of the
            // indicator list.
            foreach (var indicatorName in Core.Instance.Indicators.All.Select(x => x.Name).ToArray())
            {
                if (token.IsCancellationRequested)
                    break;

                base.LoadGroup(indicatorName, token);
            }
        }
    }
}
