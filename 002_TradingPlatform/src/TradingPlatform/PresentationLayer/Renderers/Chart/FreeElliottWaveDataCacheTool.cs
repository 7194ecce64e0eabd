using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A free Elliott wave: a polyline through as many points as the user places.
    /// </summary>
    public class FreeElliottWaveDataCacheTool : DataCacheTool
    {
        public override DrawingType Type => DrawingType.FreeElliottWave;

        public FreeElliottWaveDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 100;
    }
}
