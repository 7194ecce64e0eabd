// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A password, whether to keep it, and where a forgotten one is recovered.
    /// </summary>
    public class PasswordHolder
    {
        public PasswordHolder(string password, bool savePassword, string recoverUrl)
        {
            this.Password = password;
            this.SavePassword = savePassword;
            this.RecoverUrl = recoverUrl;
        }

        public string Password { get; set; }

        public bool SavePassword { get; set; }

        public string RecoverUrl { get; }
    }
}
