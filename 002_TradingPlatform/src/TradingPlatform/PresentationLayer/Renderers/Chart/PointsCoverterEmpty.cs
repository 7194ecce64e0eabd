/*
 * Identity converter: pixels and data values pass through unchanged. GetBarIndex is always 0, and
 * GetBarIndexByScreenX throws.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;

public class PointsCoverterEmpty : IPointsConverter
{
    public double GetDataX(double x) => x;

    public double GetDataY(double y) => y;

    public double GetScreenX(double timeX, PointConverterSettings settings = null) => timeX;

    public double GetScreenY(double priceY) => priceY;

    public double GetScreenYFast(double priceY, int bottom) => priceY;

    public double GetBarIndex(double timeX) => 0;

    public double GetScreenX(int barIndex) => barIndex;

    public double GetBarIndexByScreenX(double screenX) => throw new Exception("Method should never be called for this converter");
}
