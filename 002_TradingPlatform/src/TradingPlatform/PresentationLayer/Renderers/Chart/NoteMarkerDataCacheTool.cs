/*
 * A text drawing pinned to a single point: the constructor allocates one point, and the minimum
 * and maximum counts are both 1, so the note cannot take a second point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A note pinned to one point.
    /// </summary>
    public class NoteMarkerDataCacheTool : TextDataCacheTool
    {
        public override DrawingType Type => DrawingType.NoteMarker;

        public NoteMarkerDataCacheTool()
        {
            InitPoints(1);
        }

        public override int MinPointsCount => 1;

        public override int MaxPointsCount => 1;
    }
}
