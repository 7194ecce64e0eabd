using System;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Tools
{
    // General Polygon Tool
    // defined by seven point.
    /// <summary>
    /// Data cache tool - <see cref="GeneralPolygon"/>, required 7 points.
    /// </summary>
    class GeneralPolygonDataCacheTool : FillableDataCacheTool
    {
        /// <summary>
        /// The polygon always has exactly seven vertices, so the point counts below must stay
        /// equal.
        /// </summary>
        public override DrawingType Type => DrawingType.GeneralPolygon;

        public GeneralPolygonDataCacheTool()
        {
            // The fill settings come from FillableDataCacheTool, which lets the polygon area be
            // filled.
            InitPoints(7);
        }

        public override int MaxPointsCount => 7;
        public override int MinPointsCount => 7;
    }
}
