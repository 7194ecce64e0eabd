// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// A drawing on a chart: its id, kind, where it shows, and its settings.
    /// </summary>
    public interface IDrawing
    {
        string Id { get; }

        DrawingType Type { get; }

        DrawingAvailability Availability { get; }

        /// <summary>Whether the drawing is kept when the chart's settings are saved.</summary>
        bool IsSavingAllowed { get; }

        IList<SettingItem> Settings { get; set; }
    }
}
