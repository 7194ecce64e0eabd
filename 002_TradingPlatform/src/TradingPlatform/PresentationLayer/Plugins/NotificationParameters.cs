namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// A notification to show; extra values (such as "Location") go in as parameters.
    /// </summary>
    public class NotificationParameters : PluginParameters
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Image { get; set; }

        public NativeWindowDefaultPositionType WindowDefaultPositionType { get; set; }
    }
}
