// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public abstract class TradingObject : BusinessObject, ITradingObject
    {
        internal TradingObject(string id, Symbol symbol, Account account, Side side)
            : base(symbol.Connection)
        {
            this.Id = id;
            this.Symbol = symbol;
            this.Account = account;
            this.Side = side;
        }

        public string Id { get; }

        public Symbol Symbol { get; }

        public Account Account { get; }

        public Side Side { get; internal set; }
    }
}
