// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Tells a dependent when a connection that it depends on enters one of the watched states.</summary>
    public class ConnectionStateObserver : IDisposable
    {
        private readonly IConnectionStateDependent dependent;
        private readonly ConnectionState[] states;

        public ConnectionStateObserver(IConnectionStateDependent dependent, ConnectionStateObserverPriority priority, params ConnectionState[] states)
        {
            this.dependent = dependent;
            this.states = states;
            Core.Instance.Connections.ConnectionStateChanged += this.OnConnectionStateChanged;
        }

        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            if (sender is Connection connection && this.states.Contains(e.NewState) && (this.dependent.GetConnectionStateDependency()?.DependsOn(connection) ?? false))
                this.dependent.OnConnectionStateChanged(connection, e);
        }

        public void Dispose() => Core.Instance.Connections.ConnectionStateChanged -= this.OnConnectionStateChanged;
    }
}
