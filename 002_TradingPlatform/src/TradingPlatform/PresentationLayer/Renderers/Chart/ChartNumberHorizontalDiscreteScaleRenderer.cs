/*
 * A horizontal scale that places ticks only at the series' own values in view. When more values
 * lie in range than labels fit, it keeps only every n-th one.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberHorizontalDiscreteScaleRenderer : ChartNumberHorizontalScaleRenderer
{
    protected override List<double> GetStepPoints(double minV, double maxV, int maxWidth = 20)
    {
        List<double> list = new List<double>();
        if (Series == null)
        {
            return list;
        }

        // Reads column 0 of each series row in series order and drops values outside minV..maxV.
        for (int i = 0; i < Series.Count; i++)
        {
            double value = Series.GetValue(i, 0);
            if (value >= minV && value <= maxV)
            {
                list.Add(value);
            }
        }

        int right = Rectangle.X + Rectangle.Width;
        int left = Rectangle.X;
        // Asking for the step over a 0..1 range gives the fraction of the width one label needs,
        // so 1/step is how many labels fit. Example: 760 px gives 38/760 = 0.05, so 20 labels fit;
        // with 100 values in range, every 5th value is kept.
        double step = CalcStep(1.0, 0.0, right, left);
        int num = (int)(1.0 / step);
        // If no more values lie in range than labels fit (or only twice as many), every value is
        // kept.
        int num2 = list.Count / num;
        if (num2 <= 1)
        {
            return list;
        }

        List<double> list2 = new(list.Count / num2);
        for (int i = 0; i < list.Count; i += num2)
        {
            list2.Add(list[i]);
        }

        return list2;
    }

    protected override string FormatValue(double value, AxisTypes axis = AxisTypes.AxisY)
    {
        if (Series is IChartLegend chartLegend)
        {
            return chartLegend.Formatter.FormatValue(0, value);
        }

        return base.FormatValue(value);
    }

    public ChartNumberHorizontalDiscreteScaleRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
    }
}
