using System;
using System.Threading;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// Time and sales: the symbol's trades as they come, newest first, in the platform's table.
    /// </summary>
    internal sealed class TimeAndSalesPanel : TablePlugin
    {
        private static long count;
        private Symbol symbol;

        private ObjectColumn<Last>[] columns;

        private ObjectColumn<Last>[] Columns => this.columns ??= ColumnsOf(() => this.symbol);

        /// <summary>
        /// The columns of the trades of the symbol that symbol gives (the chart panel's time and sales has them too).
        /// </summary>
        internal static ObjectColumn<Last>[] ColumnsOf(Func<Symbol> symbol) => new[]
        {
            ObjectColumn<Last>.Of("Time", TableComparingType.DateTime, l => l.Time.ToSelectedTimeZone(), l => l.Time.ToSelectedTimeZone().ToString("HH:mm:ss.fff")),
            ObjectColumn<Last>.Of("Price", TableComparingType.Double, l => l.Price, l => symbol().FormatPrice(l.Price)),
            ObjectColumn<Last>.Of("Size", TableComparingType.Double, l => l.Size, l => symbol().FormatQuantity(l.Size)),
            ObjectColumn<Last>.Of("Side", TableComparingType.String, l => l.AggressorFlag.ToString()),
        };

        public override void Initialize()
        {
            base.Initialize();
            // The panel shows a symbol: it takes part in symbol linking.
            this.AllowSymbolLinking = true;
        }

        protected override TableItem AssociatedTableItem => new ObjectItem<Last>(Columns);

        public override Symbol CurrentSymbol
        {
            get => this.symbol;
            set
            {
                if (value == this.symbol)
                    return;
                if (this.symbol != null)
                    this.symbol.NewLast -= this.OnNewLast;
                this.table.ClearAll();
                this.symbol = value;
                if (value != null)
                    value.NewLast += this.OnNewLast;
                this.UpdateTitle();
                this.SymbolLinking_Out(value);
            }
        }

        private void OnNewLast(Symbol symbol, Last last) => this.table?.AddItem(RowOf(this.Columns, symbol, last));

        /// <summary>
        /// A trade's row, with an id of its own.
        /// </summary>
        internal static TableItem RowOf(ObjectColumn<Last>[] columns, Symbol symbol, Last last) =>
            new ObjectItem<Last>(columns, last, Interlocked.Increment(ref count).ToString(), symbol);

        public override void Dispose()
        {
            if (this.symbol != null)
                this.symbol.NewLast -= this.OnNewLast;
            base.Dispose();
        }
    }
}
