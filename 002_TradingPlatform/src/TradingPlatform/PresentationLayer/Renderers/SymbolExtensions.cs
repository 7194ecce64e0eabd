/*
 * Helpers for symbols. They format prices using a chart or DOM model's custom tick size and trim
 * leading digits for the DOM. They also match a symbol against a trading object, directly or
 * through a trading symbol id in its additional info, resolve that trading symbol, and check
 * whether a symbol can roll over.
 */
namespace TradingPlatform.PresentationLayer.Renderers
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer.Renderers.Chart;
    using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

    public static class SymbolExtensions
    {
        /// <summary>
        /// With a custom tick size, the price is rounded to that tick and formatted to the model's
        /// precision; otherwise the symbol's own formatting is used.
        /// </summary>
        public static string FormatPrice(this Symbol symbol, double price, ChartMvcModel model)
        {
            if (model.UseCustomTickSize)
            {
                price = symbol.RoundPriceToTickSize(price, model.CustomTickSize);
                return price.Format(model.CustomTickSizePrecision, false);
            }
            return symbol.FormatPrice(price);
        }

        /// <summary>
        /// Formats the same way as the chart version, then cuts leading digits only when cutting is
        /// on and the count is positive.
        /// </summary>
        public static string FormatPrice(this Symbol symbol, double price, DOMDataModelBase model)
        {
            string formattedPrice;
            if (model.UseCustomTickSize)
            {
                price = symbol.RoundPriceToTickSize(price, model.CustomTickSize);
                formattedPrice = price.Format(model.CustomTickSizePrecision, false);
            }
            else
            {
                formattedPrice = symbol.FormatPrice(price);
            }
            //Price cutting
            if (model.CutPrice && model.CutDigitsCount > 0)
            {
                formattedPrice = symbol.CutPrice(formattedPrice, model.CutDigitsCount);
            }
            return formattedPrice;
        }

        /// <summary>
        /// Drops leading characters so that cutDigitsCount digits are removed. Each non-digit among
        /// the first cutDigitsCount+1 characters adds one more character to drop, and the last
        /// character is always kept. For example, "1.2345" cut 2 drops "1.2" and leaves "345".
        /// "12.345" cut 2 also counts the separator at index 2, so it also leaves "345".
        /// </summary>
        public static string CutPrice(this Symbol symbol, string formattedPrice, int cutDigitsCount)
        {
            int displayedDigitsCount = cutDigitsCount;
            if (displayedDigitsCount > (formattedPrice.Length - 1))
            {
                displayedDigitsCount = formattedPrice.Length - 1;
            }

            int digitAndSeparatorCount = 0;
            for (int priceDigitIndex = 0; priceDigitIndex < displayedDigitsCount + 1; priceDigitIndex++)
            {
                if (!char.IsDigit(formattedPrice[priceDigitIndex]))
                {
                    digitAndSeparatorCount++;
                }
            }

            displayedDigitsCount = displayedDigitsCount + digitAndSeparatorCount;

            if (displayedDigitsCount > (formattedPrice.Length - 1))
            {
                displayedDigitsCount = formattedPrice.Length - 1;
            }

            formattedPrice = formattedPrice.Substring(displayedDigitsCount);
            return formattedPrice;
        }

        /// <summary>
        /// True when both refer to the same symbol. It is also true when this symbol's additional
        /// info holds a non-empty trading symbol id equal to the trading object's symbol id. Any
        /// missing piece gives false.
        /// </summary>
        public static bool IsCorrectSymbolForTradingObject(this Symbol symbol, ITradingObject tradingObject)
        {
            if (symbol == tradingObject.Symbol)
            {
                return true;
            }
            if (symbol == null)
            {
                return false;
            }
            if (symbol.AdditionalInfo == null)
            {
                return false;
            }
            if (!symbol.AdditionalInfo.TryGetItem(AdditionalInfoKeys.GetTradingSymbolIdKey(), out var item))
            {
                return false;
            }
            var itemId = item.Value as string;
            if (string.IsNullOrEmpty(itemId))
            {
                return false;
            }
            return tradingObject.Symbol.Id == itemId;
        }

        /// <summary>
        /// Looks up the symbol named by the trading symbol id, through Core on this symbol's
        /// connection. It returns null for a null or fake symbol, missing additional info, a
        /// missing item, or a value that isn't a string; an empty id is still passed to the lookup.
        /// </summary>
        public static Symbol GetTradingSymbol(this Symbol symbol)
        {
            if (symbol == null)
            {
                return null;
            }
            if (symbol.State == BusinessObjectState.Fake)
            {
                return null;
            }
            if (symbol.AdditionalInfo == null)
            {
                return null;
            }
            if (!symbol.AdditionalInfo.TryGetItem(AdditionalInfoKeys.GetTradingSymbolIdKey(), out var item))
            {
                return null;
            }
            var itemId = item.Value as string;
            if (itemId == null)
            {
                return null;
            }
            return Core.Instance.GetSymbol(new GetSymbolRequestParameters() { SymbolId = itemId }, symbol.ConnectionId);
        }

        /// <summary>
        /// Only futures qualify, and only when the expiration date is not the default value and an
        /// underlier id or a root is set.
        /// </summary>
        public static bool IsAllowedForRollover(this Symbol symbol)
        {
            if (symbol == null) return false;
            if (symbol.SymbolType != SymbolType.Futures) return false;
            if (symbol.ExpirationDate == default(System.DateTime)) return false;

            return !string.IsNullOrEmpty(symbol.UnderlierId)
                || !string.IsNullOrEmpty(symbol.Root);
        }
    }
}
