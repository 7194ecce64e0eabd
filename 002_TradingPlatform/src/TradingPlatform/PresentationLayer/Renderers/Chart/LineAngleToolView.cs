/*
 * Keeps an angle line's second point on the set angle. Before the base class converts points to
 * screen space, UpdateScreenPoints rebuilds the second data point from the first screen point and
 * the angle. It writes that point back into the tool's Points.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class LineAngleToolView : LineToolView
    {

        #region Constructors

        public LineAngleToolView(DataCacheTool dcTool) : base(dcTool)
        {
        }
        #endregion Constructors

        #region Methods
        public override void UpdateScreenPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries = null)
        {
            LineAngleDataCacheTool dt = (LineAngleDataCacheTool)dataCacheTool;

            if (!dt.NoAngle)
            {
                double[] bufferPoint = new double[2] { screenPoints[0][0], screenPoints[0][1] };

                var rad = dt.Angle * Math.PI / 180;
                // Right angles use fixed targets: 0 goes 1000 px right, 90 to the top edge, 180 to
                // the left edge and 270 goes 1000 px down.
                if ((dt.Angle % 90) == 0)
                {
                    switch ((int)dt.Angle)
                    {
                        case 0: bufferPoint[0] += 1000; break;
                        case 90: bufferPoint[1] = 0; break;
                        case 180: bufferPoint[0] = 0; break;
                        case 270: bufferPoint[1] += 1000; break;
                    }
                    bufferPoint[0] = ww.PointsConverter.GetDataX(bufferPoint[0]);
                    bufferPoint[1] = ww.PointsConverter.GetDataY(bufferPoint[1]);
                }
                else
                {
                    double delta = 100;
                    double[] buf = new double[2];
                    do
                    {
                        buf[0] = bufferPoint[0];
                        buf[1] = bufferPoint[1];
                        // Screen Y grows downward, hence the sign flip. Example: 45° from (200,
                        // 300) with delta 100 tries (300, 200).
                        if (dt.Angle > 90 && dt.Angle < 270)
                        {
                            buf[0] -= delta;
                            buf[1] += delta * Math.Tan(rad);
                        }
                        else
                        {
                            buf[0] += delta;
                            buf[1] -= delta * Math.Tan(rad);
                        }
                        buf[0] = ww.PointsConverter.GetDataX(buf[0]);
                        buf[1] = ww.PointsConverter.GetDataY(buf[1]);
                        delta /= 2;
                    } while ((buf[0] < 0 || buf[1] < 0) && delta >= 1);

                    bufferPoint = buf;
                }
                // This overwrites the tool's stored second point, not just the screen copy.
                dt.Points[1][0] = bufferPoint[0];
                dt.Points[1][1] = bufferPoint[1];
            }
            base.UpdateScreenPoints(ww, cashItemSeries);
        }
        #endregion Methods
    }
}
