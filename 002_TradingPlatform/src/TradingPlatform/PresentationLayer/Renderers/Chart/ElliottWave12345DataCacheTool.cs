using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// An impulse Elliott wave: the start and the waves 1 to 5, labelled in the wave
    /// label styles of ElliottWaveBilletDataCacheTool.
    /// </summary>
    internal class ElliottWave12345DataCacheTool : ElliottWaveBilletDataCacheTool
    {
        public override DrawingType Type => DrawingType.ElliottWave12345;

        public ElliottWave12345DataCacheTool()
        {
            InitPoints(6);
        }

        public override int MinPointsCount => 6;

        public override int MaxPointsCount => 6;
    }
}
