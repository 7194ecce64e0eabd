/*
 * Moves prices across a symbol's list of variable tick ranges, each with its own tick size and
 * borders. GetValue rounds a price and walks a number of ticks left or right. The walk uses
 * MoveWithinTick, which finishes inside the current range when it can; otherwise it stops at the
 * border and subtracts the ticks used, and MoveByTicks recurses into the neighbouring range.
 * GetValueFraction runs the same walk over a price distance and sums the ticks covered.
 * GetTickSize picks the step size for both walks.
 */
using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers
{
  internal static class VariableTickExtensions
  {
    /// <summary>
    /// Rounds the price to the tick size and shifts it by the given number of ticks, crossing variable tick borders.
    /// </summary>
    public static decimal GetValue(this Symbol symbol, double pos2, decimal delta, bool divideNormallyForForex = false, double initialPricePxDoubleNan = double.NaN)
    {
      // The sign of delta picks the direction, and the walk uses only its absolute value.
      VariableTickMovemementType d = delta > 0M ? VariableTickMovemementType.Right : VariableTickMovemementType.Left;
      // Rounding happens before the zero check, so a delta of 0 returns the rounded price.
      decimal num = (decimal) symbol.RoundPriceToTickSize(pos2, initialPricePxDoubleNan);
      VariableTick variableTick = symbol.FindVariableTick((double) num);
      if (delta == 0M)
        return num;
      symbol.MoveByTicks(variableTick, d, initialPricePxDoubleNan, ref num, Math.Abs(delta), divideNormallyForForex);
      return num;
    }

    private static void MoveByTicks(
      this Symbol symbol,
      VariableTick vt,
      VariableTickMovemementType type,
      double pp,
      ref decimal value,
      decimal delta,
      bool divideNormallyForForex = false)
    {
      // With no range found, the walk stops and value keeps its last position.
      if (vt == null)
        return;
      symbol.MoveWithinTick(vt, type, pp, ref value, ref delta, divideNormallyForForex);
      // Delta left over means the move reached a border and continues in the next range.
      if (!(delta > 0M))
        return;
      VariableTick nextTick = type == VariableTickMovemementType.Left ? symbol.GetPreviousVariableTick(vt) : symbol.GetNextVariableTick(vt);
      symbol.MoveByTicks(nextTick, type, pp, ref value, delta, divideNormallyForForex);
    }

    private static void MoveWithinTick(
      this Symbol symbol,
      VariableTick vt,
      VariableTickMovemementType type,
      double pp,
      ref decimal value,
      ref decimal delta,
      bool divideNormallyForForex = false)
    {
      if (vt == null)
        return;
      // Example: value 10.00, tick size 0.25 and 3 ticks to the right give 10.75. If the range
      // contains 10.75, the walk ends there.
      decimal num = value + (decimal) (type == VariableTickMovemementType.Right ? 1 : -1) * delta * symbol.GetTickSize((decimal) vt.TickSize, pp, divideNormallyForForex);
      if (vt.CheckPrice((double) num))
      {
        delta = 0M;
        value = num;
      }
      else
      {
        // Otherwise value moves to the border and the ticks used to reach it are subtracted; that
        // count uses the same tick size as the move.
        decimal d = (decimal) (type == VariableTickMovemementType.Right ? vt.RightBorder : vt.LeftBorder);
        // Example: right border 10.50, value 10.00 and tick size 0.25 use 2 ticks. That leaves 1
        // tick for the next range, starting from 10.50.
        decimal num1 = Math.Abs(d - value) / symbol.GetTickSize((decimal) vt.TickSize, pp, divideNormallyForForex);
        delta -= num1;
        value = d;
      }
    }


    public static VariableTick GetNextVariableTick(this Symbol symbol, VariableTick th)
    {
      int num = symbol.VariableTickList.IndexOf(th);
      // The result is clamped at the last range. An index of -1, for a tick not in the list,
      // becomes 0 and returns the first range.
      return num >= symbol.VariableTickList.Count - 1 ? symbol.VariableTickList[symbol.VariableTickList.Count - 1] : symbol.VariableTickList[++num];
    }

    public static VariableTick GetPreviousVariableTick(this Symbol symbol, VariableTick th)
    {
      int num = symbol.VariableTickList.IndexOf(th);
      // The result is clamped at the first range, and a tick not found in the list also gives the
      // first range.
      return num <= 0 ? symbol.VariableTickList[0] : symbol.VariableTickList[--num];
    }

    /// <summary>
    /// Calculates the tick size considering the minimum tick size, initialPricePxDouble price and divideNormallyForForex convertion
    /// </summary>
    private static decimal GetTickSize(this Symbol symbol, decimal min_tick_size, double initialPricePxDouble, bool divideNormallyForForex = false)
    {
      // An explicit initialPricePxDouble, anything IsNanOrDefault rejects, replaces the range's
      // tick size entirely.
      if (!initialPricePxDouble.IsNanOrDefault())
        return (decimal) initialPricePxDouble;
      // In fractional forex mode, a tick size whose base-10 exponent is odd is scaled by 10.
      // Example: 0.001 has exponent -3, so the step becomes 0.01, while 0.01 with exponent -2
      // stays as it is.
      if (ScalperFormatting.OffsetLabelsMode == OffsetModeView.TicksFractionalForForex && !divideNormallyForForex && (int) Math.Floor(Math.Log10((double) min_tick_size)) % 2 != 0)
        return min_tick_size * new Decimal(10);
      return min_tick_size;
    }

    /// <summary>
    /// Returns the number of ticks covered when the rounded price is shifted by the given price distance.
    /// </summary>
    public static decimal GetValueFraction(this Symbol symbol, double pos2, decimal delta, bool divideNormallyForForex = false, double initialPricePxDoubleNan = double.NaN)
    {
      // Rounding always uses NaN here, while initialPricePxDoubleNan only affects the tick size
      // used for counting. Here delta is a price distance, not a tick count.
      decimal fractionValue = (decimal) symbol.RoundPriceToTickSize(pos2, double.NaN);
      VariableTickMovemementType d = delta > 0M ? VariableTickMovemementType.Right : VariableTickMovemementType.Left;
      VariableTick variableTick = symbol.FindVariableTick((double) fractionValue);
      // partDelta collects the tick count across every range crossed.
      decimal partDelta = 0M;
      symbol.MoveByPriceFraction(variableTick, d, (double) fractionValue, Math.Abs(delta), initialPricePxDoubleNan, ref partDelta, divideNormallyForForex);
      return partDelta;
    }

    private static void MoveByPriceFraction(
      this Symbol symbol,
      VariableTick vt,
      VariableTickMovemementType type,
      double point,
      decimal delta,
      double initialPricePxDoubleNan,
      ref decimal partDelta,
      bool divideNormallyForForex = false)
    {
      if (vt == null)
        return;
      // The price point is passed as the value to move, and initialPricePxDoubleNan becomes the
      // tick size override.
      symbol.MoveWithinTickFraction(vt, type, initialPricePxDoubleNan, ref point, ref delta, ref partDelta, divideNormallyForForex);
      if (!(delta > 0M))
        return;
      VariableTick nextTick = type == VariableTickMovemementType.Left ? symbol.GetPreviousVariableTick(vt) : symbol.GetNextVariableTick(vt);
      symbol.MoveByPriceFraction(nextTick, type, point, delta, initialPricePxDoubleNan, ref partDelta, divideNormallyForForex);
    }

    private static void MoveWithinTickFraction(
      this Symbol symbol,
      VariableTick vt,
      VariableTickMovemementType type,
      double pp,
      ref double value,
      ref decimal delta,
      ref decimal partDelta,
      bool divideNormallyForForex = false)
    {
      if (vt == null)
        return;
      // Delta is already a price distance, so it is added directly without multiplying by a tick
      // size.
      decimal num1 = (decimal) value + (decimal) (type == VariableTickMovemementType.Right ? 1 : -1) * delta;
      if (vt.CheckPrice((double) num1))
      {
        value = (double) num1;
        // Example: 0.75 of distance at tick size 0.25 adds 3 ticks.
        decimal num2 = delta / symbol.GetTickSize((decimal) vt.TickSize, pp, divideNormallyForForex);
        delta = 0M;
        partDelta += num2;
      }
      else
      {
        decimal num3 = (decimal) (type == VariableTickMovemementType.Right ? vt.RightBorder : vt.LeftBorder);
        decimal num4 = Math.Abs(num3 - (decimal) value);
        delta -= num4;
        value = (double) num3;
        // Each segment is converted with its own range's tick size. Example: 10.00 to a border at
        // 10.50 with 0.25 ticks adds 2, and the remaining distance carries on into the next range.
        decimal num5 = num4 / symbol.GetTickSize((decimal) vt.TickSize, pp, divideNormallyForForex);
        partDelta += num5;
      }
    }
  }
}
