// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that depends on connections and is told when their state changes (see ConnectionStateObserver).</summary>
    public interface IConnectionStateDependent
    {
        ConnectionDependency GetConnectionStateDependency();

        void OnConnectionStateChanged(Connection connection, ConnectionStateChangedEventArgs e);
    }
}
