namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class Link
    {
        /// <summary>
        /// Link states of a group panel item; the values are those of Plugins.LinkState.
        /// </summary>
        public static class LinkDataDefinition
        {
            public const string InstrumentClosed = "InstrumentClosed";
            public const string Link1 = LinkStateStatus.Link1;
            public const string Link2 = LinkStateStatus.Link2;
            public const string Link3 = LinkStateStatus.Link3;
            public const string Link4 = LinkStateStatus.Link4;
            public const string Link5 = LinkStateStatus.Link5;
        }
    }
}
