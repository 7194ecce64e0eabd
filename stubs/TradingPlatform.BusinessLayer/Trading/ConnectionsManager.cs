// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The platform's connections.</summary>
    public class ConnectionsManager
    {
        private readonly List<Connection> connections = new List<Connection>();

        internal ConnectionsManager()
        {
        }

        internal Connection[] All
        {
            get { lock (this.connections) return this.connections.ToArray(); }
        }

        /// <summary>The connection with this id, or null.</summary>
        public Connection this[string connectionId] => this.All.FirstOrDefault(c => c.Id == connectionId);

        public event Action<Connection> ConnectionAdded;

        public event Action<Connection> ConnectionRemoved;

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>Raised when a connection's ping is measured; the stand-in's connections have no network to measure.</summary>
        public event Action PingUpdated;

        /// <summary>Raised when a saved connection is renamed; the stand-in's connections are named by their files.</summary>
        public event Action<ConnectionInfo> ConnectionInfoRenamed;

        /// <summary>
        /// For the program's start: adds the stand-in connection of a feed file and connects it; its live rows are
        /// replayed from StartReplays on. A file that can't be read or parsed throws (IOException, FormatException naming the line).
        /// </summary>
        public Connection Connect(string feedFile)
        {
            Connection connection;
            try
            {
                connection = new Connection(feedFile);
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
                throw;
            }
            lock (this.connections)
                this.connections.Add(connection);
            this.ConnectionAdded?.Invoke(connection);
            connection.Connect();
            return connection;
        }

        /// <summary>
        /// For the program's start, once what shows the live rows is made: starts the replay of each connected
        /// connection, so that none of its rows is replayed before they listen.
        /// </summary>
        public void StartReplays()
        {
            foreach (Connection connection in this.All)
                connection.StartReplay();
        }

        public void RemoveConnection(Connection connection)
        {
            connection.Disconnect();
            lock (this.connections)
            {
                if (!this.connections.Remove(connection))
                    return;
            }
            this.ConnectionRemoved?.Invoke(connection);
        }

        internal void RaiseStateChanged(Connection connection, ConnectionStateChangedEventArgs args) => this.ConnectionStateChanged?.Invoke(connection, args);
    }
}
