using System;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Builds a new drawing tool: Reset sets the DrawingType, ProcessPosition and AddPoint take
    /// mouse event args, and the interface also has Cancel and an OnCancelToolCreation event.
    /// </summary>
    public interface INewToolStrategy
    {
        DataCacheTool CurrentTool { get; }
        void Reset(DrawingType type);
        bool ProcessPosition(ChartMouseNativeEventArgs e);
        bool AddPoint(ChartMouseNativeEventArgs e, bool stayInDrawingMode = true, bool forceFinished = false);
        ChartWindow ToolWindow { get; }
        bool Cancel();
        event Action OnCancelToolCreation;
    }
}
