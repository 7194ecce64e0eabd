namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IPluginEvents
    {
        /// <summary>
        /// Subscribe an event
        /// </summary>
        void SubscribeEvent(string eventName, PluginEventHandler eventHandeler);

        /// <summary>
        /// Unsubscribe an event
        /// </summary>
        void UnSubscribeEvent(string eventName, PluginEventHandler eventHandeler);

        /// <summary>
        /// Rize an event
        /// </summary>
        void RizeEvent(string eventName, params object[] args);
    }
}
