// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    public static class TimeInForceExtensions
    {
        /// <summary>The time in force as text, with its expiration time where it has one.</summary>
        public static string Format(this TimeInForce timeInForce, DateTime expirationTime) =>
            expirationTime == default ? timeInForce.ToString() : timeInForce + " " + expirationTime.ToString("g", CultureInfo.InvariantCulture);
    }
}
