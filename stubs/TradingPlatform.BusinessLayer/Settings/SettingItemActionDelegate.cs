// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// What an action setting runs when its button is pressed; the editors ignore what it returns.
    /// </summary>
    public delegate object SettingItemActionDelegate(object parameter);
}
