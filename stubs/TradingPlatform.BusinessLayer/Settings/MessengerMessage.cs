// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// A message sent through a messenger.
    /// </summary>
    public class MessengerMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }
    }
}
