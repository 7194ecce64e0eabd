/*
 * Adds a Connection extension that asks a Yes/No question through the application's notifications
 * and disconnects only after Yes.
 */
using System.Threading.Tasks;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class ConnectionExtensions
    {
        /// <summary>
        /// Disconnect connection with confirmation message. 
        /// </summary>
        /// <param name="connection">connection to disconnect.</param>
        /// <param name="confirmationText">message asked for confirmation.</param>
        public static void DisconnectWithConfirmation(this Connection connection, string confirmationText)
        {
            // Relies on Application.Instance being set; the method returns at once, and the answer
            // is handled later in the callback.
            Application.Instance.Notifications.ShowMessageBox(
                new MessageBoxParameters
                {
                    Message = confirmationText,
                    Buttons = MessageBoxButton.YesNo,
                    Callback = (result) =>
                    {
                        // Any result other than Yes leaves the connection as it is.
                        if (result != MessageBoxResult.Yes)
                            return;

                        // Disconnect runs on a thread-pool task, so the message-box callback
                        // returns without waiting for it.
                        Task.Run(connection.Disconnect);
                    }
                },
                marker: null);
        }
    }
}
