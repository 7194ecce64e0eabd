using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A corrective Elliott wave: the start and the waves A, B and C, labelled in the wave
    /// label styles of ElliottWaveBilletDataCacheTool.
    /// </summary>
    internal class ElliottWaveABCDataCacheTool : ElliottWaveBilletDataCacheTool
    {
        public override DrawingType Type => DrawingType.ElliottWaveABC;

        public ElliottWaveABCDataCacheTool()
        {
            InitPoints(4);
        }

        public override int MinPointsCount => 4;

        public override int MaxPointsCount => 4;
    }
}
