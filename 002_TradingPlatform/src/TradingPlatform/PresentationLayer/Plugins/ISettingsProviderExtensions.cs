using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class ISettingsProviderExtensions
    {
        /// <summary>
        /// Gets the currently selected default symbol. If default symbol is not set - returns null.
        /// </summary>
        public static Symbol GetDefaultSymbol(this ISettingsProvider settingsProvider)
        {
            // The cast throws if the setting is missing or is not a bool.
            if (!(bool)settingsProvider.GetSettingValue("UseDefaultSymbol"))
            {
                return null;
            }
            // Returns null when the stored value is not a Symbol.
            return settingsProvider.GetSettingValue("DefaultSymbol") as Symbol;
        }

        /// <summary>
        /// Gets the currently selected default account. If default account is not set returns null.
        /// </summary>
        public static Account GetDefaultAccount(this ISettingsProvider settingsProvider)
        {
            // The cast throws if the setting is missing or is not a bool.
            if (!(bool)settingsProvider.GetSettingValue("UseDefaultAccount"))
            {
                return null;
            }
            // Returns null when the stored value is not an Account.
            return settingsProvider.GetSettingValue("DefaultAccount") as Account;
        }

        /// <summary>
        /// If the defaultAccount is specified and connected, returns it, otherwise finds
        /// the first connected account matching the symbol.DefaultAccount or LastSelectedAccount rule.
        /// </summary>
        /// <param name="symbol">A symbol the account should be able to trade.
        /// Can be null, in which case the activeDefaultAccount is returned.</param>
        public static Account GetDefaultAccount(this ISettingsProvider settingsProvider, Symbol symbol)
        {
            var defaultAccount = settingsProvider.GetDefaultAccount();

            // The default account is used only when there is no symbol or it shares the symbol's
            // connection; it is looked up again in the core from its create info.
            if (defaultAccount != null && (symbol == null || symbol.ConnectionId == defaultAccount.ConnectionId))
                return Core.Instance.GetAccount(defaultAccount.CreateInfo());

            // With no symbol and no default account, there is nothing left to match against.
            if (symbol == null) 
                return null;
  
            // Otherwise the symbol chooses, with the last selected account as its hint.
            return symbol.GetDefaultAccount(Application.Instance.LastSelectedAccount);
        }
    }
}
