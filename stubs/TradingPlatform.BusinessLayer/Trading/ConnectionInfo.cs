// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A saved connection as the connections screen lists it.</summary>
    public class ConnectionInfo
    {
        internal ConnectionInfo(Connection connection)
        {
            this.ConnectionId = connection.Id;
            this.Name = connection.Name;
        }

        public string ConnectionId { get; }

        public string Name { get; }

        public ConnectionState ConnectionState => Core.Instance.Connections[this.ConnectionId]?.State ?? ConnectionState.Disconnected;

        public bool IsFavourite { get; set; }
    }
}
