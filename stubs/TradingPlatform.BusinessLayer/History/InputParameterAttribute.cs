// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Marks a field or property of an indicator or strategy as one of its settings.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InputParameterAttribute : Attribute
    {
        public InputParameterAttribute(string name, int sortIndex, double minimum, double maximum, double increment, int decimalPlaces, object[] variants = null)
        {
            this.Name = name;
            this.SortIndex = sortIndex;
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Increment = increment;
            this.DecimalPlaces = decimalPlaces;
            this.Variants = variants;
        }

        internal string Name { get; }
        internal int SortIndex { get; }
        internal double Minimum { get; }
        internal double Maximum { get; }
        internal double Increment { get; }
        internal int DecimalPlaces { get; }
        internal object[] Variants { get; }
    }
}
