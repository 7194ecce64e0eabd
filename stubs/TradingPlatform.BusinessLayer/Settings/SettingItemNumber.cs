// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A numeric setting: it keeps its value as a T within Minimum..Maximum.
    /// </summary>
    public abstract class SettingItemNumber<T> : SettingItem where T : struct
    {
        private T minimum;
        private T maximum;
        private T increment;
        private string dimension;
        private readonly bool bounded;

        protected SettingItemNumber(string name, object value, T minimum, T maximum, T increment, int sortIndex)
            : base(name, value, sortIndex)
        {
            this.minimum = minimum;
            this.maximum = maximum;
            this.increment = increment;
            this.bounded = true;
            this.RawValue = this.CoerceValue(value);
        }

        public T Minimum
        {
            get => this.minimum;
            set
            {
                if (this.SetValue(ref this.minimum, value))
                    this.Value = this.Value;
            }
        }

        public T Maximum
        {
            get => this.maximum;
            set
            {
                if (this.SetValue(ref this.maximum, value))
                    this.Value = this.Value;
            }
        }

        public T Increment
        {
            get => this.increment;
            set => this.SetValue(ref this.increment, value);
        }

        /// <summary>
        /// The unit shown after the number.
        /// </summary>
        public string Dimension
        {
            get => this.dimension;
            set => this.SetValue(ref this.dimension, value);
        }

        /// <summary>
        /// Edit the value with the trading numeric (lots or notional, by the account's choice).
        /// </summary>
        public bool UseTradingNumeric { get; set; }

        /// <summary>
        /// Any number (or numeric text) becomes a T, held within Minimum..Maximum once those are set.
        /// </summary>
        protected override object CoerceValue(object value)
        {
            if (value == null)
                return default(T);
            T number = value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            var comparer = Comparer<T>.Default;
            if (this.bounded && comparer.Compare(this.minimum, this.maximum) <= 0)
            {
                if (comparer.Compare(number, this.minimum) < 0)
                    number = this.minimum;
                if (comparer.Compare(number, this.maximum) > 0)
                    number = this.maximum;
            }
            return number;
        }
    }
}
