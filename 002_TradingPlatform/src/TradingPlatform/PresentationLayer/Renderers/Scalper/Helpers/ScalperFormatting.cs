/*
 * Formats numbers for the scalper ladder and holds two static settings: the offset label mode,
 * which VariableTickExtensions reads, and whether large values are abbreviated.
 */
using System;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using  j;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers
{
  internal class ScalperFormatting
  {
    public static OffsetModeView OffsetLabelsMode;
    public static bool AbbreviateLargeValues = true;

    public static string FormatAbbreviated(double value, string text, bool? abbreviate = null)
    {
      // Abbreviation runs when the global flag is on or the caller passes true. Passing false
      // cannot turn it off while the flag is on.
      if (ScalperFormatting.AbbreviateLargeValues || abbreviate.HasValue && abbreviate.Value)
      {
        string suffix = ll.걁();
        if (Math.Abs(value) >= 1E+12)
        {
          value /= 1E+12;
          suffix = ll.겏();
        }
        else if (Math.Abs(value) >= 1E+09)
        {
          value /= 1E+09;
          suffix = ll.겤();
        }
        else if (Math.Abs(value) >= 1000000.0)
        {
          value /= 1000000.0;
          suffix = ll.걦();
        }
        else if (Math.Abs(value) >= 1000.0)
        {
          value /= 1000.0;
          suffix = ll.격();
        }
        // An empty suffix means the value is below 1000, so the code falls through to the text or
        // the plain value. Example: 1,234,567 becomes 1.234567, which truncates to 1.2 and is then
        // joined with a separator and a suffix.
        if (!string.IsNullOrEmpty(suffix))
          return Truncate(value, 1).ToString() + ll.걪() + suffix;
      }
      if (!string.IsNullOrEmpty(text))
        return text;
      return value.ToString();
    }

    public static double Truncate(double value, int digits)
    {
      double factor = Math.Pow(10.0, digits);
      // Truncation goes toward zero, so -1.29 with 1 digit gives -1.2, not -1.3.
      return Math.Truncate(value * factor) / factor;
    }
  }
}
