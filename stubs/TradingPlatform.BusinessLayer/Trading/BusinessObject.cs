// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// An object that a connection serves (symbol, account, order, position, trade).
    /// </summary>
    public class BusinessObject
    {
        internal BusinessObject(Connection connection)
        {
            this.Connection = connection;
        }

        public Connection Connection { get; }

        public string ConnectionId => this.Connection?.Id;
    }
}
