/*
 * Cache of deal tickets for notifications, which can be read, cleared, or all marked as read.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.Notification;

public interface INotificationDealTicketsCache
{
    DealTicket[] DealTickers { get; }

    void Clear();

    void MarkAllAsRead();
}
