/*
 * Shows message boxes, with an optional marker string, and notifications, both built from
 * parameter objects.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface INotificator
    {
        void ShowMessageBox(MessageBoxParameters parameters, string marker = null);

        void ShowNotification(NotificationParameters parameters);
    }
}
