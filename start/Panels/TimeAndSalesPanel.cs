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
        private Symbol symbol;

        protected override TableItem AssociatedTableItem => new LastItem(null, null);

        public override Symbol CurrentSymbol
        {
            get => this.symbol;
            set
            {
                if (this.symbol != null)
                    this.symbol.NewLast -= this.OnNewLast;
                this.table.ClearAll();
                this.symbol = value;
                if (value != null)
                    value.NewLast += this.OnNewLast;
                this.UpdateTitle();
            }
        }

        private void OnNewLast(Symbol symbol, Last last) => this.table?.AddItem(new LastItem(symbol, last));

        public override void Dispose()
        {
            this.symbol = null;
            base.Dispose();
        }

        /// <summary>
        /// One trade: time, price, size and the aggressor's side.
        /// </summary>
        private sealed class LastItem : TableItem
        {
            private static readonly TableColumnDefinition[] Columns =
            {
                new TableColumnDefinition { HeaderText = loc._("Time"), HeaderKey = "Time", ColumnType = TableComparingType.DateTime },
                new TableColumnDefinition { HeaderText = loc._("Price"), HeaderKey = "Price", ColumnType = TableComparingType.Double },
                new TableColumnDefinition { HeaderText = loc._("Size"), HeaderKey = "Size", ColumnType = TableComparingType.Double, ShowTotal = true },
                new TableColumnDefinition { HeaderText = loc._("Side"), HeaderKey = "Side" },
            };

            private static long count;
            private readonly string id = Interlocked.Increment(ref count).ToString();
            private readonly Symbol symbol;
            private readonly Last last;

            public LastItem(Symbol symbol, Last last)
            {
                this.symbol = symbol;
                this.last = last;
            }

            public override string ItemId => this.id;

            public override object DataObject => this.last;

            public override Symbol CurrentSymbol => this.symbol;

            public override int ColumnCount => Columns.Length;

            public override TableColumnDefinition GetColumnDefinition(int columnIndex) => Columns[columnIndex];

            public override (object value, string text) GetCellValue(int columnIndex, bool formatted)
            {
                switch (columnIndex)
                {
                    case 0:
                        var time = this.last.Time.ToSelectedTimeZone();
                        return (time, time.ToString("HH:mm:ss.fff"));
                    case 1:
                        return (this.last.Price, this.symbol.FormatPrice(this.last.Price));
                    case 2:
                        return (this.last.Size, this.symbol.FormatQuantity(this.last.Size));
                    default:
                        return (this.last.AggressorFlag.ToString(), this.last.AggressorFlag.ToString());
                }
            }
        }
    }
}
