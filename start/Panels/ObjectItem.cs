using System;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// A table column of a panel: its definition and how it reads a row's object.
    /// </summary>
    internal sealed class ObjectColumn<T>
    {
        public TableColumnDefinition Definition;
        public Func<T, object> Value;
        public Func<T, string> Text;

        public static ObjectColumn<T> Of(string header, TableComparingType type, Func<T, object> value, Func<T, string> text = null) => new ObjectColumn<T>
        {
            Definition = new TableColumnDefinition { HeaderText = loc._(header), HeaderKey = header, ColumnType = type },
            Value = value,
            Text = text ?? (o => value(o)?.ToString()),
        };
    }

    /// <summary>
    /// A table row that shows one object of the connection (a trade, an order, a position) in the
    /// columns its panel gives, keyed by the object's id after its connection's (each connection
    /// numbers its orders, positions and trades from 1, and the table keeps one row per key). Its
    /// symbol is the one the table's trading alert actions trade on (OrderAlertAction asks the row
    /// for its ICurrentSymbol).
    /// </summary>
    internal sealed class ObjectItem<T> : TableItem, ICurrentSymbol where T : class
    {
        private readonly ObjectColumn<T>[] columns;
        private readonly string id;
        private Symbol symbol;

        public ObjectItem(ObjectColumn<T>[] columns, T data = null, string id = null, Symbol symbol = null)
        {
            this.columns = columns;
            this.Data = data;
            this.id = id == null ? null : symbol?.ConnectionId + "/" + id;
            this.symbol = symbol;
        }

        public T Data { get; }

        public override string ItemId => this.id ?? base.ItemId;

        public override object DataObject => this.Data;

        public override Symbol CurrentSymbol => this.symbol;

        Symbol ICurrentSymbol.CurrentSymbol
        {
            get => this.symbol;
            set => this.symbol = value;
        }

        public override int ColumnCount => this.columns.Length;

        public override TableColumnDefinition GetColumnDefinition(int columnIndex) => this.columns[columnIndex].Definition;

        public override (object value, string text) GetCellValue(int columnIndex, bool formatted) =>
            (this.columns[columnIndex].Value(this.Data), this.columns[columnIndex].Text(this.Data));
    }
}
