// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// The drawings of a chart.
    /// </summary>
    public interface IChartDrawingsCollection
    {
        event Action<DrawingEventArgs> Added;

        event Action<DrawingEventArgs> Removed;

        void Add(IDrawing drawing);

        void Remove(IDrawing drawing);

        IDrawing FindById(string drawingId);

        /// <summary>
        /// The drawings, or those on symbol when one is given.
        /// </summary>
        List<IDrawing> GetAll(Symbol symbol = null);
    }
}
