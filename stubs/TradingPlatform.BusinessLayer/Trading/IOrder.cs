// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public interface IOrder : ITradingObject
    {
        string ConnectionId { get; }

        OrderType OrderType { get; }

        string OrderTypeId { get; }

        double Price { get; }

        double TriggerPrice { get; }

        double TotalQuantity { get; }

        double RemainingQuantity { get; }

        TimeInForce TimeInForce { get; }

        DateTime ExpirationTime { get; }

        DateTime LastUpdateTime { get; }

        string PositionId { get; }

        SlTpHolder StopLoss { get; }

        SlTpHolder TakeProfit { get; }

        SlTpHolder[] StopLossItems { get; }

        SlTpHolder[] TakeProfitItems { get; }
    }
}
