using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class CoreExtensions
    {
        /// <summary>
        /// Returns orders and local orders
        /// </summary>
        /// <param name="core">core to get orders from</param>
        public static IEnumerable<IOrder> GetOrdersAndLocalOrders(this Core core)
        {
            // Materialized with ToList, so the result is a snapshot and later changes to either
            // collection do not show in it.
            return core.Orders.OfType<IOrder>().Concat(core.LocalOrders).ToList();
        }

        /// <summary>
        /// Provides all symbols that are available for rollover based on the given symbol.
        /// </summary>
        /// <param name="core">core to get symbols from</param>
        /// <param name="symbol">Symbol</param>
        public static IEnumerable<Symbol> GetSymbolsForRollover(this Core core, Symbol symbol, CancellationToken cancellationToken = default)
        {
            // A null symbol yields an empty sequence rather than null.
            if (symbol == null)
                return Enumerable.Empty<Symbol>();

            // The request copies the symbol's connection, exchange, underlier and root; a missing
            // exchange or underlier is sent as a null id.
            var parameters = new GetFutureContractsRequestParameters
            {
                ConnectionId = symbol.ConnectionId,
                ExchangeId = symbol.Exchange?.Id,
                UnderlierId = symbol.Underlier?.Id,
                Root = symbol.Root,
                CancellationToken = cancellationToken
            };

            // Uses Core.Instance, not the core argument, so the extension target does not pick the
            // source.
            var futureContracts = Core.Instance.GetFutureContracts(parameters);
            if (futureContracts == null)
                return default;

            // Keeps only Fake and Actual contracts, ordered by expiration date with the earliest
            // first, and copies them to an array.
            return futureContracts
                .Where(t => t.FutureContractType == FutureContractType.Fake ||
                t.FutureContractType == FutureContractType.Actual)
                .OrderBy(t => t.ExpirationDate)
                .ToArray();
        }
    }
}
