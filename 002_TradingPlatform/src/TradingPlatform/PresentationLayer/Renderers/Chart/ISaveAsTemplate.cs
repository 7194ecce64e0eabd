using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// An object of the chart whose settings can be saved as named templates and applied again;
    /// a template holds the object's DefaultSetting.
    /// </summary>
    public interface ISaveAsTemplate : ISetAsDefault
    {
        void SaveAsTemplate();

        IChartObjectTemplate[] AvailableTemplates { get; }

        void ApplyTemplate(IChartObjectTemplate template);

        void RenameTemplate(IChartObjectTemplate template);

        void RemoveTemplate(IChartObjectTemplate template);
    }
}
