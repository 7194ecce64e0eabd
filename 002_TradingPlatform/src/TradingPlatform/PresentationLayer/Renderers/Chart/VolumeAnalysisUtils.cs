/*
 * Static helpers the chart uses for volume analysis fields: fixed lists that sort fields into
 * volume, trade and delta groups, the ordered set of result fields with optional extras, localized
 * captions and select-list items built from them, per-field value formatting, cached Verdana fonts
 * picked by cell size, and delta calculation choices. Select items come from passing
 * VolumeAnalysisResultItemFieldTypes through GetLocalized, keeping its order. Value text depends
 * on the symbol's volume type and on the two global flags AbbreviateVolume and DisplayInLots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public static class VolumeAnalysisUtils
    {
        public const int MINIMAL_VOLUME_ANALYSIS_BAR_HEIGHT = 3;
        public const int AGGREGATED_BAR_PREFFERED_HEIGTH = 5;
        public const int AGGREGATION_STEP = 5;

        /// <summary>
        /// Fields counted as volume results; GetGroup checks this list first. The three group lists
        /// share no field, so each field maps to one group; a field added to two lists would be
        /// claimed by the earlier check.
        /// </summary>
        private static readonly List<VolumeAnalysisField> volumeGroup = new List<VolumeAnalysisField>()
        {
            VolumeAnalysisField.TotalVolume,
            VolumeAnalysisField.AskVolume,
            VolumeAnalysisField.AskVolumePerCent,
            VolumeAnalysisField.BidVolume,
            VolumeAnalysisField.BidVolumePerCent,
            VolumeAnalysisField.AskTrades,
            VolumeAnalysisField.BidTrades,
            VolumeAnalysisField.PAQTrades,
            VolumeAnalysisField.TotalVolumeDelayed,
            VolumeAnalysisField.TotalTradesDelayed,
            VolumeAnalysisField.TotalTrades,
            VolumeAnalysisField.PAQ,
            VolumeAnalysisField.RAQTrades,
            VolumeAnalysisField.RCQ,
            VolumeAnalysisField.PCQ,
            VolumeAnalysisField.RAQ,
            VolumeAnalysisField.OpenInterest
        };

        /// <summary>
        /// Price-level fields that GetGroup reports as Trade.
        /// </summary>
        private static readonly List<VolumeAnalysisField> tradeGroup = new List<VolumeAnalysisField>()
        {
            VolumeAnalysisField.POC,
            VolumeAnalysisField.Low,
            VolumeAnalysisField.High
        };

        /// <summary>
        /// Fields GetGroup reports as Delta; BuySellVolume belongs here, not to the volume list.
        /// </summary>
        private static readonly List<VolumeAnalysisField> deltaGroup = new List<VolumeAnalysisField>()
        {
            VolumeAnalysisField.DeltaCandle,
            VolumeAnalysisField.DeltaProfile,
            VolumeAnalysisField.MinDelta,
            VolumeAnalysisField.MaxDelta,
            VolumeAnalysisField.BuySellVolume,
            VolumeAnalysisField.CumulativeDelta
        };

        /// <summary>
        /// Returns the same list instance on every call, not a copy, so a caller that adds or
        /// removes items changes what GetGroup returns for all later callers; the other two group
        /// properties behave the same way.
        /// </summary>
        public static List<VolumeAnalysisField> VolumeGroup
        {
            get
            {
                return volumeGroup;
            }
        }

        public static List<VolumeAnalysisField> TradeGroup
        {
            get
            {
                return tradeGroup;
            }
        }

        public static List<VolumeAnalysisField> DeltaGroup
        {
            get
            {
                return deltaGroup;
            }
        }

        /// <summary>
        /// Builds the ordered field list for result selections: eight fixed price and volume
        /// fields, then optional BuySellVolume, the two delta fields, optional Max and Min delta,
        /// cumulative delta and open interest, then eleven fixed trade and quote fields. With
        /// default arguments the result has 22 fields; with every flag true it has 26. The order is
        /// the display order of the items built from it.
        /// </summary>
        public static VolumeAnalysisField[] VolumeAnalysisResultItemFieldTypes(bool includeCumulativeDelta = false, bool includeOpenInterest = false, bool includeBuySellVolume = true, bool includeMinAndMaxDeltas = false)
        {
            List<VolumeAnalysisField> list = new List<VolumeAnalysisField>();

            list.AddRange(new VolumeAnalysisField[]
            {
                VolumeAnalysisField.POC,
                VolumeAnalysisField.Low,
                VolumeAnalysisField.High,
                VolumeAnalysisField.TotalVolume,
                VolumeAnalysisField.AskVolume,
                VolumeAnalysisField.AskVolumePerCent,
                VolumeAnalysisField.BidVolume,
                VolumeAnalysisField.BidVolumePerCent
            });

            if (includeBuySellVolume)
                list.Add(VolumeAnalysisField.BuySellVolume);

            list.Add(VolumeAnalysisField.DeltaCandle);
            list.Add(VolumeAnalysisField.DeltaProfile);

            if (includeMinAndMaxDeltas)
            {
                // MaxDelta is added before MinDelta, so they appear in that order.
                list.Add(VolumeAnalysisField.MaxDelta);
                list.Add(VolumeAnalysisField.MinDelta);
            }

            if (includeCumulativeDelta)
                list.Add(VolumeAnalysisField.CumulativeDelta);

            if (includeOpenInterest)
                list.Add(VolumeAnalysisField.OpenInterest);

            list.AddRange(new VolumeAnalysisField[]
            {
                VolumeAnalysisField.RCQ,
                VolumeAnalysisField.PCQ,
                VolumeAnalysisField.RAQ,
                VolumeAnalysisField.PAQ,
                VolumeAnalysisField.RAQTrades,
                VolumeAnalysisField.AskTrades,
                VolumeAnalysisField.TotalTrades,
                VolumeAnalysisField.BidTrades,
                VolumeAnalysisField.PAQTrades,
                VolumeAnalysisField.TotalVolumeDelayed,
                VolumeAnalysisField.TotalTradesDelayed
            });

            // A new array is returned on each call, so callers may change it without affecting
            // others.
            return list.ToArray();
        }

        /// <summary>
        /// Maps a field to its translated caption. Only AskVolume, BidVolume and their percent
        /// fields change with the volume type, showing Ask/Bid for Stocks and Buy/Sell otherwise;
        /// the other two-branch cases return the same text either way. A field with no case yields
        /// an empty string, so callers get a blank caption rather than an error.
        /// </summary>
        public static string GetLocalized(VolumeAnalysisField field, SymbolVolumeType volumeType = SymbolVolumeType.Stocks)
        {
            switch (field)
            {
                case VolumeAnalysisField.POC:   return loc._("POC");
                case VolumeAnalysisField.Low:   return loc._("Low");
                case VolumeAnalysisField.High:  return loc._("High");
                case VolumeAnalysisField.AskVolume:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Ask Volume");
                    return loc._("Buy Volume");
                case VolumeAnalysisField.BidVolume:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Bid Volume");
                    return loc._("Sell Volume");
                case VolumeAnalysisField.TotalVolume:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Total Volume");
                    return loc._("Total Volume");
                case VolumeAnalysisField.RCQ: return loc._("RCQ");
                case VolumeAnalysisField.PCQ: return loc._("PCQ");
                case VolumeAnalysisField.RAQ: return loc._("RAQ");
                case VolumeAnalysisField.PAQ: return loc._("PAQ");
                case VolumeAnalysisField.TotalTrades: return loc._("# of Trades");
                case VolumeAnalysisField.BidTrades: return loc._("# of Bid Trades");
                case VolumeAnalysisField.AskTrades: return loc._("# of Ask Trades");
                case VolumeAnalysisField.AskVolumePerCent:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Ask Volume%");
                    return loc._("Buy Volume%");
                case VolumeAnalysisField.BidVolumePerCent:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Bid Volume%");
                    return loc._("Sell Volume%");
                case VolumeAnalysisField.BuySellVolume:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("VWAP");
                    return loc._("VWAP");
                case VolumeAnalysisField.DeltaCandle:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Delta (Candle)");
                    return loc._("Delta (Candle)");
                case VolumeAnalysisField.DeltaProfile:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Delta (Profile)");
                    return loc._("Delta (Profile)");
                case VolumeAnalysisField.MinDelta:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Min Delta");
                    return loc._("Min Delta");
                case VolumeAnalysisField.MaxDelta:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Max Delta");
                    return loc._("Max Delta");
                case VolumeAnalysisField.CumulativeDelta:
                    if (volumeType == SymbolVolumeType.Stocks)
                        return loc._("Cumulative Delta");
                    return loc._("Cumulative Delta");
                case VolumeAnalysisField.PAQTrades: return loc._("PAQ Trades");
                case VolumeAnalysisField.RAQTrades: return loc._("RAQ Trades");
                case VolumeAnalysisField.TotalTradesDelayed: return loc._("TL: trades");
                case VolumeAnalysisField.TotalVolumeDelayed: return loc._("TL: volume");
                case VolumeAnalysisField.OpenInterest: return loc._("Open Interest Diff");
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Public entry that builds the field list with the given flags and turns it into select
        /// items through the extension overload below, with the same flag defaults as
        /// VolumeAnalysisResultItemFieldTypes.
        /// </summary>
        public static List<SelectItem> GetLocalizedVAFieldTypes(SymbolVolumeType volumeType = SymbolVolumeType.Stocks, bool includeCumulativeDelta = false, bool includeOpenInterest = false, bool includeBuySellVolume = true, bool includeMinAndMaxDeltas = false)
        {
            return VolumeAnalysisResultItemFieldTypes(includeCumulativeDelta, includeOpenInterest, includeBuySellVolume, includeMinAndMaxDeltas).ToList().GetLocalizedVAFieldTypes(volumeType);
        }

        /// <summary>
        /// Creates one SelectItem per field, in input order, with the localized caption as text and
        /// the enum's integer value as the item value. An empty list yields an empty result, and a
        /// field without a caption gets empty text. The volume type only affects the Ask/Bid versus
        /// Buy/Sell captions.
        /// </summary>
        internal static List<SelectItem> GetLocalizedVAFieldTypes(this List<VolumeAnalysisField> fields, SymbolVolumeType volumeType = SymbolVolumeType.Stocks)
        {
            List<SelectItem> list = new List<SelectItem>();

            for (int i = 0; i < fields.Count; i++)
            {
                list.Add(new SelectItem(GetLocalized(fields[i], volumeType), (int)fields[i]));
            }

            return list;
        }

        /// <summary>
        /// Builds the three group choices Calc, Candle and Profile. With a symbol, the Calc caption
        /// names the delta type that symbol uses: BySideOfMarket shows the Candle caption and any
        /// other type the Profile caption, for example "Volume Analysis (Delta (Profile))"; without
        /// a symbol the caption stays plain.
        /// </summary>
        internal static List<SelectItem> GetLocalizedVAFieldTypes(Symbol symbol = null)
        {
            string deltaCandle = loc._("Delta (Candle)");
            string deltaProfile = loc._("Delta (Profile)");
            string volumeAnalysis = loc._("Volume Analysis");

            // Calc Type for symbol.
            if (symbol != null)
                volumeAnalysis += string.Format(" ({0})", (symbol.GetDeltaCalculationTypeForVolumeAnalysis() == DeltaCalculationType.BySideOfMarket ? deltaCandle : deltaProfile));

            return new List<SelectItem>() { new SelectItem(volumeAnalysis, (int)VolumeAnalysisResultItemFieldTypeGroup.Calc), new SelectItem(deltaCandle, (int)VolumeAnalysisResultItemFieldTypeGroup.Candle), new SelectItem(deltaProfile, (int)VolumeAnalysisResultItemFieldTypeGroup.Profile) };
        }

        /// <summary>
        /// Classifies a field by list membership, checking volume, trade and delta in that order;
        /// results follow the lists' current contents, and a field found in none of them gives
        /// Undefined.
        /// </summary>
        internal static VolumeAnalysisResultItemFieldTypeGroup GetGroup(VolumeAnalysisField field)
        {
            if (VolumeGroup.Contains(field))
                return VolumeAnalysisResultItemFieldTypeGroup.Volume;

            if (TradeGroup.Contains(field))
                return VolumeAnalysisResultItemFieldTypeGroup.Trade;

            if (DeltaGroup.Contains(field))
                return VolumeAnalysisResultItemFieldTypeGroup.Delta;

            return VolumeAnalysisResultItemFieldTypeGroup.Undefined;
        }

        /// <summary>
        /// Turns a field value into display text in one of three ways: quantities go through the
        /// formatter or the symbol's quantity format, percent, profile delta and trade-count fields
        /// are rounded to two decimals, and price fields use the value formatter or a plain number
        /// format. AbbreviateVolume and DisplayInLots are read on each call.
        /// </summary>
        internal static string GetValueString(double value, VolumeAnalysisField field, Symbol symbol, IFormattedValueProvider formattedValues = null)
        {
            // For symbols whose volume type is not Stocks, price, trade-count and quote fields are
            // blanked before any formatting; a null symbol skips this check and is handled like
            // Stocks.
            if (symbol != null && symbol.VolumeType != SymbolVolumeType.Stocks)
            {
                switch (field)
                {
                    case VolumeAnalysisField.POC:
                    case VolumeAnalysisField.Low:
                    case VolumeAnalysisField.High:
                    case VolumeAnalysisField.AskTrades:
                    case VolumeAnalysisField.BidTrades:
                    case VolumeAnalysisField.TotalVolumeDelayed:
                    case VolumeAnalysisField.PAQ:
                    case VolumeAnalysisField.TotalTrades:
                    case VolumeAnalysisField.PAQTrades:
                    case VolumeAnalysisField.TotalTradesDelayed:
                    case VolumeAnalysisField.RAQTrades:
                    case VolumeAnalysisField.RCQ:
                    case VolumeAnalysisField.PCQ:
                    case VolumeAnalysisField.RAQ:
                        return string.Empty;
                }
            }

            switch (field)
            {
                case VolumeAnalysisField.TotalVolume:
                case VolumeAnalysisField.AskVolume:
                case VolumeAnalysisField.BidVolume:
                case VolumeAnalysisField.BuySellVolume:
                case VolumeAnalysisField.AskTrades:
                case VolumeAnalysisField.BidTrades:
                case VolumeAnalysisField.TotalVolumeDelayed:
                case VolumeAnalysisField.PAQ:
                case VolumeAnalysisField.DeltaCandle:
                case VolumeAnalysisField.CumulativeDelta:
                case VolumeAnalysisField.RCQ:
                case VolumeAnalysisField.PCQ:
                case VolumeAnalysisField.RAQ:
                case VolumeAnalysisField.OpenInterest:
                case VolumeAnalysisField.MinDelta:
                case VolumeAnalysisField.MaxDelta:
                    // A supplied formatter wins; the symbol's own FormatQuantity is used only when
                    // formattedValues is null or returns null.
                    return formattedValues?.FormatQuantity(value, symbol, DisplayInLots) ?? symbol.FormatQuantity(value, DisplayInLots, AbbreviateVolume);
                case VolumeAnalysisField.AskVolumePerCent:
                case VolumeAnalysisField.BidVolumePerCent:
                case VolumeAnalysisField.DeltaProfile:
                case VolumeAnalysisField.TotalTrades:
                case VolumeAnalysisField.PAQTrades:
                case VolumeAnalysisField.TotalTradesDelayed:
                case VolumeAnalysisField.RAQTrades:
                    // Rounds to two decimals and formats with the current culture, so 33.3333
                    // becomes 33.33 with a culture-specific separator.
                    return Math.Round(value, 2).ToString();
                case VolumeAnalysisField.POC:
                case VolumeAnalysisField.Low:
                case VolumeAnalysisField.High:
                    // Prices use the formatter when given; otherwise Format is called with 0 and
                    // the global abbreviation flag.
                    return formattedValues?.FormatValue(value) ?? value.Format(0, AbbreviateVolume);
                // Any field outside these cases gets empty text.
                default: return string.Empty;
            }
        }

        #region Fonts

         /// <summary>
         /// Font family shared by every cached font below.
         /// </summary>
         static readonly string fontName = "Verdana";
 
         /// <summary>
         /// Picks a cached font that fits a cell: w comes from the height thresholds and h from the
         /// width thresholds, each from 6 to 12, and the smaller wins. For example, width 45 and
         /// height 20 give w 8 (height over 18) and h 11 (width over 40), so size 8 is returned.
         /// Both values stay within the dictionary keys 6 to 12, so the lookup cannot miss.
         /// </summary>
         internal static Font GetFontBySize(int width, int height, bool bold = false)
         {
            int w = 6;
            if (height > 35)
                w = 12;
            else if(height > 30)
                w = 11;
            else if (height > 25)
                w = 10;
            else if (height > 21)
                w = 9;
            else if (height > 18)
                w = 8;
            else if(height > 14)
                w = 7;
            else
                w = 6;
            int h = 6;
            if (width > 50)
                h = 12;
            else if(width > 40)
                h = 11;
            else if (width > 34)
                h = 10;
            else if (width > 30)
                h = 9;
            else if (width > 27)
                h = 8;
            else if(width > 25)
                h = 7;
            else
                h = 6;

            // The returned Font is the shared cached instance, so callers must not dispose it.
            if (bold)
                return fontsBold[Math.Min(w, h)];

            return fonts[Math.Min(w, h)];
         }

 #pragma warning disable CA1416 // This call site is reachable on all platforms. 'Font' is unsupported on: 'macos'
         /// <summary>
         /// Created once by the static initializer with one entry per size from 6 through 12;
         /// GetFontBySize relies on exactly these keys.
         /// </summary>
         readonly static Dictionary<int, Font> fonts = new Dictionary<int, Font>()
         {
            { 6, new Font(fontName, 6)},
            { 7, new Font(fontName, 7)},
            { 8, new Font(fontName, 8)},
            { 9, new Font(fontName, 9)},
            { 10, new Font(fontName, 10)},
            { 11, new Font(fontName, 11)},
            { 12, new Font(fontName, 12)}
         };
         /// <summary>
         /// Bold counterparts with the same keys, used when bold is requested.
         /// </summary>
         readonly static Dictionary<int, Font> fontsBold = new Dictionary<int, Font>()
         {
            { 6, new Font(fontName,6, FontStyle.Bold)},
            { 7, new Font(fontName,7, FontStyle.Bold)},
            { 8, new Font(fontName,8, FontStyle.Bold)},
            { 9, new Font(fontName,9, FontStyle.Bold)},
            { 10, new Font(fontName,10, FontStyle.Bold)},
            { 11, new Font(fontName,11, FontStyle.Bold)},
            { 12, new Font(fontName,12, FontStyle.Bold)}
         };
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'Font' is unsupported on: 'macos'

 #endregion

         /// <summary>
         /// Global switch passed to quantity and price formatting in GetValueString; setting it
         /// changes every later call for all callers.
         /// </summary>
         public static bool AbbreviateVolume = false;
        /// <summary>
        /// Global switch passed as the lots flag to quantity formatting in GetValueString; like
        /// AbbreviateVolume, all callers share it.
        /// </summary>
        public static bool DisplayInLots = false;

        /// <summary>
        /// The delta calculation choices of a setting (values of DeltaCalculationTypeWithDefault).
        /// With a symbol, the Default item names the symbol's own type, as "Default (AggressorFlag)".
        /// </summary>
        public static List<SelectItem> GetAvailableDeltaCalculationItems(Symbol symbol = null)
        {
            string defaultText = loc._("Default");
            // The symbol's delta type name is itself passed through loc._ as a translation key
            // before being appended.
            if (symbol != null)
                defaultText += string.Format(" ({0})", loc._(symbol.GetDeltaCalculationTypeForVolumeAnalysis().ToString()));
            return new List<SelectItem>
            {
                new SelectItem(defaultText, (int)DeltaCalculationTypeWithDefault.Default),
                new SelectItem(loc._("Aggressor flag"), (int)DeltaCalculationTypeWithDefault.AggressorFlag),
                new SelectItem(loc._("Tick direction"), (int)DeltaCalculationTypeWithDefault.TickDirection),
                new SelectItem(loc._("By side of market"), (int)DeltaCalculationTypeWithDefault.BySideOfMarket)
            };
        }

        /// <summary>
        /// Resolves a setting to a concrete type: Default defers to the symbol's own type,
        /// BySideOfMarket maps to itself, and every other value, AggressorFlag and TickDirection
        /// included, returns BidAsk.
        /// </summary>
        public static DeltaCalculationType ConvertToDeltaCalculationType(DeltaCalculationTypeWithDefault deltaCalc, Symbol symbol)
        {
            // Only this branch reads the symbol.
            if (deltaCalc == DeltaCalculationTypeWithDefault.Default)
                return symbol.GetDeltaCalculationTypeForVolumeAnalysis();
            else if (deltaCalc == DeltaCalculationTypeWithDefault.BySideOfMarket)
                return DeltaCalculationType.BySideOfMarket;
            else
                return DeltaCalculationType.BidAsk;
        }
    }
}
