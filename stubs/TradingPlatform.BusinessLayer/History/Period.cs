// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A length of time (or of ticks): a base period times a multiplier. Months count 30 days and years
    /// 365, so that every period has a length in ticks to compare and step by.
    /// </summary>
    [Serializable]
    public struct Period : IEquatable<Period>, IComparable<Period>
    {
        public static readonly Period TICK1 = new Period(BasePeriod.Tick, 1);
        public static readonly Period SECOND1 = new Period(BasePeriod.Second, 1);
        public static readonly Period MIN1 = new Period(BasePeriod.Minute, 1);
        public static readonly Period MIN15 = new Period(BasePeriod.Minute, 15);
        public static readonly Period MIN30 = new Period(BasePeriod.Minute, 30);
        public static readonly Period HOUR1 = new Period(BasePeriod.Hour, 1);
        public static readonly Period HOUR3 = new Period(BasePeriod.Hour, 3);
        public static readonly Period HOUR4 = new Period(BasePeriod.Hour, 4);
        public static readonly Period HOUR6 = new Period(BasePeriod.Hour, 6);
        public static readonly Period HOUR12 = new Period(BasePeriod.Hour, 12);
        public static readonly Period DAY1 = new Period(BasePeriod.Day, 1);
        public static readonly Period WEEK1 = new Period(BasePeriod.Week, 1);
        public static readonly Period MONTH1 = new Period(BasePeriod.Month, 1);
        public static readonly Period YEAR1 = new Period(BasePeriod.Year, 1);

        public Period(BasePeriod basePeriod, int periodMultiplier)
        {
            this.BasePeriod = basePeriod;
            this.PeriodMultiplier = periodMultiplier;
        }

        public BasePeriod BasePeriod { get; }

        public int PeriodMultiplier { get; }

        /// <summary>Length in ticks (a tick period counts one tick per trade).</summary>
        public long Ticks => TicksInBasePeriod(this.BasePeriod) * this.PeriodMultiplier;

        public TimeSpan Duration => TimeSpan.FromTicks(this.Ticks);

        public static long TicksInBasePeriod(BasePeriod basePeriod)
        {
            switch (basePeriod)
            {
                case BasePeriod.Tick: return 1;
                case BasePeriod.Second: return TimeSpan.TicksPerSecond;
                case BasePeriod.Minute: return TimeSpan.TicksPerMinute;
                case BasePeriod.Hour: return TimeSpan.TicksPerHour;
                case BasePeriod.Day: return TimeSpan.TicksPerDay;
                case BasePeriod.Week: return 7 * TimeSpan.TicksPerDay;
                case BasePeriod.Month: return 30 * TimeSpan.TicksPerDay;
                default: return 365 * TimeSpan.TicksPerDay;
            }
        }

        public bool Equals(Period other) => this.BasePeriod == other.BasePeriod && this.PeriodMultiplier == other.PeriodMultiplier;

        public override bool Equals(object obj) => obj is Period other && this.Equals(other);

        public override int GetHashCode() => ((int)this.BasePeriod * 397) ^ this.PeriodMultiplier;

        public int CompareTo(Period other) => this.Ticks.CompareTo(other.Ticks);

        public static bool operator ==(Period a, Period b) => a.Equals(b);
        public static bool operator !=(Period a, Period b) => !a.Equals(b);
        public static bool operator <(Period a, Period b) => a.Ticks < b.Ticks;
        public static bool operator >(Period a, Period b) => a.Ticks > b.Ticks;
        public static bool operator <=(Period a, Period b) => a.Ticks <= b.Ticks;
        public static bool operator >=(Period a, Period b) => a.Ticks >= b.Ticks;

        public override string ToString() => $"{this.PeriodMultiplier} {this.BasePeriod}";
    }
}
