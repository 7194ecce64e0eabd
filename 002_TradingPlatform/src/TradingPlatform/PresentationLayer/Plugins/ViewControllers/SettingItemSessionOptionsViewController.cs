namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Names in the session options editor's template.
    /// </summary>
    public static class SettingItemSessionOptionsViewController
    {
        public const string numericViewController = "numericViewController";
    }
}
