/*
 * Tick history items carry the last trade price and size, the aggressor side, bid and ask snapshot
 * arrays and a gap flag. The aggregated subclass adds separate buy and sell last sizes. Bid and
 * ask entries take their price and size from a level 2 item. The processor hands each buffered
 * item to a delegate that the caller assigns, and logs any exception thrown inside it.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DomSurfaceHistoryItem : TradingPlatform.BusinessLayer.HistoryItemTick
    {
        private double last;
        public double Last { get => last;set => last = value; }
        private double lastSize;
        public double LastSize { get => lastSize;set => lastSize = value; }
        /// <summary>
        /// The aggressor stays NotSet until a caller assigns a side.
        /// </summary>
        private TradingPlatform.BusinessLayer.AggressorFlag aggressor = TradingPlatform.BusinessLayer.AggressorFlag.NotSet;
        public TradingPlatform.BusinessLayer.AggressorFlag Aggressor { get => aggressor;set => aggressor = value; }
        private DomSurfaceHistoryItemBidAskItem[] bids;
        public DomSurfaceHistoryItemBidAskItem[] Bids { get => bids;set => bids = value; }
        private DomSurfaceHistoryItemBidAskItem[] asks;
        public DomSurfaceHistoryItemBidAskItem[] Asks { get => asks;set => asks = value; }
        private bool gap;
        public bool Gap { get => gap;set => gap = value; }

        public override double this[TradingPlatform.BusinessLayer.PriceType priceType]
        {
            get
            {
                // Only PriceType.Last is answered from this class's own field. Every other price
                // type falls back to the base tick item's indexer.
                switch (priceType)
                {
                    case TradingPlatform.BusinessLayer.PriceType.Last:
                        return this.Last;
                }
                return base[priceType];
            }
        }
    }

    public class DomSurfaceAggregatedHistoryItem : DomSurfaceHistoryItem
    {
        private double buyLastSize;
        public double BuyLastSize { get => buyLastSize;set => buyLastSize = value; }

        private double sellLastSize;
        public double SellLastSize { get => sellLastSize;set => sellLastSize = value; }
    }

    public class DomSurfaceHistoryItemBidAskItem
    {
        public double Price;
        public double Size;

        /// <summary>
        /// Price and Size are read from the level 2 item here, so a null item throws
        /// NullReferenceException.
        /// </summary>
        public DomSurfaceHistoryItemBidAskItem(TradingPlatform.BusinessLayer.Level2Item item)
        {
            this.Price = item.Price;
            this.Size = item.Size;
        }
    }

    public class DomSurfaceHistoryItemProcessor : TradingPlatform.BusinessLayer.Utils.BufferedProcessor<DomSurfaceHistoryItem>
    {
        private System.Action<DomSurfaceHistoryItem> processor;
        public System.Action<DomSurfaceHistoryItem> Processor { get => processor;set => processor = value; }

        protected override void Process(DomSurfaceHistoryItem subject)
        {
            try
            {
                // Processor must be assigned before items arrive. If it is null, this call throws
                // NullReferenceException, and the catch below logs it instead of letting it leave
                // Process.
                this.Processor(subject);
            }
            catch (System.Exception exception)
            {
                TradingPlatform.BusinessLayer.Core.Instance.Loggers.Log(exception);
            }
        }
    }
}
