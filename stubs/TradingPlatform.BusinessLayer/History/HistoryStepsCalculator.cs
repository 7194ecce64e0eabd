// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Splits time into steps of coefficient base periods, aligned in the time zone; steps of a day and
    /// longer begin where the sessions' day begins.
    /// </summary>
    public static class HistoryStepsCalculator
    {
        public static List<Interval<DateTime>> GetSteps(DateTime from, DateTime to, BasePeriod basePeriod, int coefficient, ISessionsContainer sessionsContainer, TimeZone timeZone)
        {
            long shift = Shift(from, basePeriod, sessionsContainer, timeZone);
            var steps = new List<Interval<DateTime>>();
            var step = Step(from.Ticks, basePeriod, coefficient, shift);
            while (step.From < to)
            {
                steps.Add(step);
                step = Step(step.To.Ticks, basePeriod, coefficient, shift);
            }
            return steps;
        }

        public static Interval<DateTime> GetNextStep(DateTime from, BasePeriod basePeriod, int coefficient) => Step(from.Ticks, basePeriod, coefficient, 0);

        private static Interval<DateTime> Step(long utcTicks, BasePeriod basePeriod, int coefficient, long shift)
        {
            new HistoryAggregationTime(new Period(basePeriod, Math.Max(1, coefficient))).GetBounds(utcTicks + shift, out long left, out long right);
            return new Interval<DateTime>(new DateTime(left - shift, DateTimeKind.Utc), new DateTime(right - shift, DateTimeKind.Utc));
        }

        /// <summary>What is added to UTC to get the time the steps are aligned in.</summary>
        private static long Shift(DateTime at, BasePeriod basePeriod, ISessionsContainer sessionsContainer, TimeZone timeZone)
        {
            long zone = timeZone?.TimeZoneInfo?.GetUtcOffset(at).Ticks ?? 0;
            if (basePeriod < BasePeriod.Day || sessionsContainer == null)
                return zone;
            return zone - sessionsContainer.GetSessionOffset(timeZone, false, true);
        }
    }
}
