namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// Link states as the caption renderer switches on them; the values are those of Plugins.LinkState
    /// (Link1 to Link5 in the order of the linking menu).
    /// </summary>
    public static class LinkStateStatus
    {
        public const string None = "BaseColor";
        public const string Link1 = "RedColor";
        public const string Link2 = "OrangeColor";
        public const string Link3 = "GreenColor";
        public const string Link4 = "BlueColor";
        public const string Link5 = "PurpleColor";
    }
}
