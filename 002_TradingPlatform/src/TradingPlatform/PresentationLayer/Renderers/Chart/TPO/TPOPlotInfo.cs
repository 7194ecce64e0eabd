using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// A level line of a TPO profile (value area edge or POC) to be drawn from X at height Y.
    /// </summary>
    public class TPOPlotInfo
    {
        public TPOPlotInfo(int x, int y, Pen pen, TPOPlotType plotType)
        {
            this.X = x;
            this.Y = y;
            this.Pen = pen;
            this.PlotType = plotType;
        }

        public int X { get; }

        public int Y { get; }

        public Pen Pen { get; }

        public TPOPlotType PlotType { get; }
    }
}
