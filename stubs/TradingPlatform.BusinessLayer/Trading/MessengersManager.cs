// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The messengers that the platform can send alerts through; the stand-in has none set up.</summary>
    public class MessengersManager
    {
        internal MessengersManager()
        {
        }

        /// <summary>The messenger of this name, or null.</summary>
        public Messenger this[string name] => null;
    }
}
