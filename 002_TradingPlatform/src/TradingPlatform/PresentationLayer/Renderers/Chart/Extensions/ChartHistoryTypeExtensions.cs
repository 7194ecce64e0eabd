using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Extensions
{
    public static class ChartHistoryTypeExtensions
    {
        /// <summary>
        /// An explicit history type is shown by its own description. Default is labelled by the
        /// type that will actually be used, with " (Default)" appended.
        /// </summary>
        public static string Format(this ChartHistoryType chartHistoryType, Symbol symbol, HistoryAggregation aggregation)
        {
            if (chartHistoryType != ChartHistoryType.Default)
            {
                return chartHistoryType.GetDescription();
            }

            var type = symbol.HistoryType;

            // One-tick aggregation of a symbol whose history type is not Last is shown as BidAsk.
            if (type != HistoryType.Last && aggregation.IsOneTick())
            {
                type = HistoryType.BidAsk;
            }

            return "By " + type.GetDescription() + " (Default)";
        }

        /// <summary>
        /// Returns false for a null or fake symbol. Default is always allowed for a real symbol;
        /// any other value needs the matching type in the symbol's allowed list.
        /// </summary>
        /// <summary>
        /// The history type a chart history choice asks the business layer for (Default: Last;
        /// the model derives the symbol's own type before asking).
        /// </summary>
        public static HistoryType ToHistoryType(this ChartHistoryType chartHistoryType) => chartHistoryType switch
        {
            ChartHistoryType.ByBid => HistoryType.Bid,
            ChartHistoryType.ByAsk => HistoryType.Ask,
            ChartHistoryType.ByBidAskAverage => HistoryType.Medium,
            ChartHistoryType.ByBidAsk => HistoryType.BidAsk,
            ChartHistoryType.ByMark => HistoryType.Mark,
            _ => HistoryType.Last
        };

        public static bool IsAllowed(this ChartHistoryType chartHistoryType, Symbol symbol, HistoryAggregation aggregation)
        {
            if (symbol == null || symbol.State == BusinessObjectState.Fake)
            {
                return false;
            }

            var allowed = symbol.HistoryMetadata.AllowedHistoryTypes;
            var isOneTick = aggregation.IsOneTick();

            switch (chartHistoryType)
            {
                case ChartHistoryType.Default:
                    return true;
                // Ask, Bid and Medium are not offered for one-tick aggregation, while BidAsk is
                // offered only for it. Trades and Mark do not depend on the aggregation.
                case ChartHistoryType.ByAsk:
                    return allowed.Contains(HistoryType.Ask) && !isOneTick;
                case ChartHistoryType.ByBid:
                    return allowed.Contains(HistoryType.Bid) && !isOneTick;
                case ChartHistoryType.ByTrades:
                    return allowed.Contains(HistoryType.Last);
                case ChartHistoryType.ByMark:
                    return allowed.Contains(HistoryType.Mark);
                case ChartHistoryType.ByBidAskAverage:
                    return allowed.Contains(HistoryType.Medium) && !isOneTick;
                case ChartHistoryType.ByBidAsk:
                    return allowed.Contains(HistoryType.BidAsk) && isOneTick;
            }

            // Reached by enum values not listed above.
            return false;
        }
    }
}
