namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Names of the properties and plugin parameters that the toolbar items pass around.
    /// </summary>
    public static class Localization
    {
        public const string Visible = "Visible";
        public const string Enabled = "Enabled";
        public const string Command = "Command";
        public const string AccountsList = "AccountsList";
        public const string FormPoint = "FormPoint";
        public const string ObjectFilter = "ObjectFilter";
        public const string SelectedAccount = "SelectedAccount";
        public const string Callback = "Callback";
    }
}
