/*
 * Converts series values to and from display scales. The base class is the identity, one subclass
 * shows percent change from BasisValue, and another shows the logarithm of the ratio to
 * BasisValue. Calculate maps a value onto a scale and Revert maps it back. The static Convert
 * chains one converter's Revert with another's Calculate to move a value between two series'
 * scales, and it treats a null converter as the identity.
 */
using System;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class ChartSeriesDataConverter
    {
        public double BasisValue = 0;

        public virtual double Calculate(double originalValue)
        {
            return originalValue;
        }

        public virtual double Revert(double value)
        {
            return value;
        }

        public static double Convert(double value, ChartSeriesDataConverter converter1, ChartSeriesDataConverter converter2)
        {
            // when converters are the same
            if (converter1 == converter2)
            {
                // The same instance, including the case where both are null, needs no conversion.
                return value;
            }

            // revert using first converter
            double revertedValue = value;

            if (converter1 != null)
            {
                revertedValue = converter1.Revert(value);
            }

            if (converter2 != null)
            {
                return converter2.Calculate(revertedValue);
            }

            return revertedValue;
        }
    }

    public class ChartSeriesRelativeDataConverter : ChartSeriesDataConverter
    {
        public override double Calculate(double originalValue)
        {
            if (BasisValue == 0)
            {
                // With a zero basis the percent change cannot be computed, so 100 is returned.
                return 100;
            }

            // With basis 50 and value 60: (60 - 50) / 50 * 100 = 20.
            return (originalValue - BasisValue) / BasisValue * 100;
        }

        public override double Revert(double value)
        {
            // This is the inverse of Calculate: 20 * 50 / 100 + 50 = 60.
            return value * BasisValue / 100 + BasisValue;
        }
    }

    public class ChartSeriesLogDataConverter : ChartSeriesDataConverter
    {
        public double LogBase = 2.71;

        public override double Calculate(double originalValue)
        {
            if (originalValue == 0)
            {
                // Zero is replaced by a tiny positive value so the logarithm stays finite.
                originalValue = 0.0000001;
            }

            return Math.Log(originalValue / BasisValue, LogBase);
        }

        public override double Revert(double value)
        {
            return Math.Pow(LogBase, value) * BasisValue;
        }
    }
}
