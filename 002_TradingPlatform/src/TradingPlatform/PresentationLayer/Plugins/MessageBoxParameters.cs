namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// A message box to show: its text, its buttons, what to do with the answer, and whether the
    /// user may choose not to see it again.
    /// </summary>
    public class MessageBoxParameters
    {
        public string Message { get; set; }

        public MessageBoxButton Buttons { get; set; }

        public MessageBoxCallback Callback { get; set; }

        public bool AllowShowNextTime { get; set; }

        public bool NotShowNextTime { get; set; }
    }
}
