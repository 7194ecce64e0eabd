/*
 * Command recording an account as the last selected one; the backing field has no access modifier,
 * so it is private.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSetLastSelectedAccount : ApplicationCommand
    {
        Account account;
        public Account Account
        {
            get => account;
            set => account = value;
        }

        public override ApplicationCommandType CommandType => ApplicationCommandType.SetLastSelectedAccount;
    }
}
