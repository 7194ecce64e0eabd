namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Names of the images of the current theme (ThemeManager's Theme.GetBitmap takes them).
    /// </summary>
    public static class Images
    {
        public const string TOOLBAR_COMMANDS_VISIBLE = "TOOLBAR_COMMANDS_VISIBLE";
        public const string TOOLBAR_COMMANDS_INVISIBLE = "TOOLBAR_COMMANDS_INVISIBLE";

        public static string transparent() => nameof(transparent);
        public static string transparent_2() => nameof(transparent_2);
        public static string transparent_3() => nameof(transparent_3);
        public static string transparent_4() => nameof(transparent_4);
        public static string transparent_40_18() => nameof(transparent_40_18);
    }
}
