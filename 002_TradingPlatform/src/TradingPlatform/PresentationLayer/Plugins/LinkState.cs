namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Symbol-linking states of a panel. Each colour is also the CSS class that marks the panel
    /// header and the value that WindowCaptionRenderer and the group panel item switch on
    /// (Link.LinkDataDefinition, LinkStateStatus).
    /// </summary>
    public static class LinkState
    {
        public static readonly string BaseColor = "BaseColor";
        public static readonly string RedColor = "RedColor";
        public static readonly string OrangeColor = "OrangeColor";
        public static readonly string GreenColor = "GreenColor";
        public static readonly string BlueColor = "BlueColor";
        public static readonly string PurpleColor = "PurpleColor";

        public static readonly string UnlinkIconName = "UnlinkIconName";
        public static readonly string RedIconName = "RedIconName";
        public static readonly string OrangeIconName = "OrangeIconName";
        public static readonly string GreenIconName = "GreenIconName";
        public static readonly string BlueIconName = "BlueIconName";
        public static readonly string PurpleIconName = "PurpleIconName";

        public static readonly string[] States = { BaseColor, RedColor, OrangeColor, GreenColor, BlueColor, PurpleColor };
    }
}
