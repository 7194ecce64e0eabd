// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A messenger that alerts are sent through.</summary>
    public abstract class Messenger
    {
        public abstract void SendMessage(MessengerMessage message);
    }
}
