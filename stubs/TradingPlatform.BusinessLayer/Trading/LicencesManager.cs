// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The licence rules that the platform's user holds. The stand-in can't issue licences, so it holds none.</summary>
    public class LicencesManager
    {
        internal LicencesManager()
        {
        }

        /// <summary>Raised when the licence rules change; they never do here.</summary>
        public event Action LicenceRulesUpdated;

        /// <summary>The held rule of this name, or null: none is held.</summary>
        public LicenceRuleItem GetLicenceRuleItem(string ruleName) => null;

        /// <summary>A feature was refused for want of a licence rule: the refusal is logged.</summary>
        public void OnLicenceCheckError(string message, string ruleName) =>
            Core.Instance.Loggers.Log("Licence check failed: " + message + (string.IsNullOrEmpty(ruleName) ? string.Empty : " (" + ruleName + ")"));
    }
}
