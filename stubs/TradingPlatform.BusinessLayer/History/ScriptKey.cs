// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Script keys are the full names of the scripts' types.</summary>
    public static class ScriptKey
    {
        /// <summary>The key stored as text; null for none.</summary>
        public static string CreateScriptKeyFromString(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();
    }
}
