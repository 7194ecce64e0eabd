// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public static class LocalizationExtensions
    {
        /// <summary>
        /// The text for key (see loc._), called on the key: "Bar(s)".@_(null, group).
        /// </summary>
        public static string _(this string key, string args = null, string group = null) => loc._(key, args, group);

        /// <summary>
        /// The text for key in the default group: "ContextMenu_Remove".Localize().
        /// </summary>
        public static string Localize(this string key) => loc._(key);

        public static string ToLocalization(this string key) => loc._(key);

        /// <summary>
        /// The text for key in the default group: "_Today".Localized().
        /// </summary>
        public static string Localized(this string key) => loc._(key);

        /// <summary>
        /// The text for key from the given resources, or loc's text for it when they hold none.
        /// </summary>
        public static string ls(this string key, string args, System.Resources.ResourceManager resources)
        {
            string text = null;
            try
            {
                text = resources?.GetString(key);
            }
            catch (System.Resources.MissingManifestResourceException)
            {
            }
            return text ?? loc._(key, args);
        }

        /// <summary>
        /// The text for an enum value, keyed by its [Description] (or its name).
        /// </summary>
        public static string Localize(this System.Enum value) => loc._(value.GetDescription());
    }
}
