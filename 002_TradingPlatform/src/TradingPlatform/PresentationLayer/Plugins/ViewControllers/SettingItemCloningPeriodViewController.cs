namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    /// <summary>
    /// Names in the cloning period editor's template.
    /// </summary>
    public static class SettingItemCloningPeriodViewController
    {
        public const string visible = "visible";
    }
}
