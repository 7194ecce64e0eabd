// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Which connections a screen needs, and what becomes of it when they go.</summary>
    public class ConnectionDependency
    {
        /// <summary>Needs no connection.</summary>
        public static ConnectionDependency NoDependency => new ConnectionDependency { DependentConnectionsIds = new string[0] };

        /// <summary>Needs every connection (no list of ids).</summary>
        public static ConnectionDependency TotalDependency => new ConnectionDependency { Behavior = ConnectionDependencyBehavior.RequiredAll };

        public ConnectionDependencyBehavior Behavior { get; set; }

        public string[] DependentConnectionsIds { get; set; }

        internal bool DependsOn(Connection connection) => this.DependentConnectionsIds == null || System.Array.IndexOf(this.DependentConnectionsIds, connection.Id) >= 0;
    }
}
