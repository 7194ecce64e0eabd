/*
 * Base for numeric scales. It chooses a tick step from a table of round values, aligns the first
 * tick to that step and formats labels with the axis format from its settings. Subclasses can swap
 * the table through FixedSteps; the pixel area comes from Rectangle.
 */
using System;
using System.Drawing;
using j;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberScaleRenderer : ChartBaseScaleRenderer, IChartDockableRenderer
{
    /// <summary>
    /// Must stay in descending order, because CalcStep brackets the raw step between each entry and
    /// the one before it.
    /// </summary>
    private static double[] fixedSteps = new double[63]
    {
        1E+10, 5E+09, 1E+09, 5E+08, 1E+08, 5E+07, 1E+07, 5E+06, 1E+06, 500000.0,
        100000.0, 50000.0, 20000.0, 10000.0, 5000.0, 2000.0, 1000.0, 500.0, 200.0, 100.0,
        50.0, 20.0, 10.0, 7.5, 5.0, 2.5, 1.0, 0.5, 0.2, 0.1,
        0.05, 0.02, 0.01, 0.005, 0.002, 0.001, 0.0005, 0.0002, 0.0001, 5E-05,
        2E-05, 1E-05, 5E-06, 2E-06, 1E-06, 5E-07, 2E-07, 1E-07, 5E-08, 2E-08,
        1E-08, 5E-09, 2E-09, 1E-09, 5E-10, 2E-10, 1E-10, 5E-11, 2E-11, 1E-11,
        5E-12, 2E-12, 1E-12
    };

    /// <summary>
    /// decimal(lo, mid, hi, negative, scale) with scale 9 gives 0.000000001.
    /// </summary>
    private static readonly decimal defaultMinChange = new decimal(1, 0, 0, false, 9);

    private DockStyle docking;

    private Size size;

    protected Rectangle rectangle;

    protected ChartNumberScaleRendererSettings settings;

    public virtual DockStyle Docking
    {
        get
        {
            return docking;
        }
        set
        {
            docking = value;
        }
    }

    public virtual Size Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }

    public virtual Rectangle Rectangle
    {
        get
        {
            return rectangle;
        }
        set
        {
            rectangle = value;
        }
    }

    protected virtual double[] FixedSteps => fixedSteps;

    public ChartNumberScaleRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
        this.settings = settings;
        ThemeChanged(applyToTable: true);
    }

    protected virtual double CalcStep(double maxV, double minV, double maxC, double minC, int itemheight = 38, decimal? minChange = null)
    {
        double num = 10.0;
        double[] fixedSteps = FixedSteps;
        // The raw step is the number of data units covered by itemheight pixels. Example:
        // itemheight 38, range 100 and 400 px give 9.5, which lies between 10 and 7.5 and is
        // nearer 10, so 10 wins; an exact midpoint goes to the smaller entry. Above the first
        // entry the step is 1E+10; below the last entry, or for NaN, no bracket matches and 10
        // stays.
        double num2 = itemheight * (maxV - minV) / (maxC - minC);
        if (num2 > fixedSteps[0])
        {
            num = fixedSteps[0];
        }
        else
        {
            for (int i = 1; i < fixedSteps.Length; i++)
            {
                if (num2 >= fixedSteps[i] && num2 < fixedSteps[i - 1])
                {
                    if (num2 - fixedSteps[i] > fixedSteps[i - 1] - num2)
                    {
                        num = fixedSteps[i - 1];
                        break;
                    }

                    num = fixedSteps[i];
                    break;
                }
            }
        }

        return (double)Numeric.RoundTo((decimal)num, minChange ?? defaultMinChange);
    }

    /// <summary>
    /// Rounds minV to the nearest multiple of step by way of its reciprocal, so a zero step yields
    /// NaN rather than an exception.
    /// </summary>
    protected double CalcStart(double step, double minV)
    {
        double num = 1.0 / step;
        return Math.Round(minV * num) / num;
    }

    protected virtual string FormatValue(double value, AxisTypes axis = AxisTypes.AxisY)
    {
        // Without settings, falls back to the format returned by ll.겵겣().
        return value.ToString((settings == null) ? ll.겵겣() : settings.GetFormat(axis));
    }
}
