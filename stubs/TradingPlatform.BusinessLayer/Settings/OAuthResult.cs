// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// The outcome of a sign-in through another service, and whether its tokens are kept.
    /// </summary>
    public class OAuthResult
    {
        public bool UseSavedTokens { get; set; }
    }
}
