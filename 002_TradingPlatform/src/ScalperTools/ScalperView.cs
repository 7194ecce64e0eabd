using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.LadderView;

namespace ScalperTools
{
    /// <summary>
    /// The ladder as its tools see it: the symbol, the trading switches, and the markers placed at
    /// their prices. A marker placed at a price that already holds one is combined with it.
    /// </summary>
    internal class ScalperView
    {
        private readonly Dictionary<double, ScalperCore.ScalperTool> tools = new Dictionary<double, ScalperCore.ScalperTool>();

        public Symbol Symbol { get; set; }

        /// <summary>
        /// Trading by mouse (dragging, closing markers) is switched on.
        /// </summary>
        public bool IsMouseTraidingOn { get; set; }

        /// <summary>
        /// New stop loss and take profit markers may be dragged out of orders and positions.
        /// </summary>
        public bool AllowNewSLTP { get; set; }

        /// <summary>
        /// Ladder that shows the stop loss and take profit markers when they have their own.
        /// </summary>
        public ScalperView LinkedScalper { get; set; }

        /// <summary>
        /// Name the ladder's requests are sent under.
        /// </summary>
        public string SourceTitle { get; set; }

        /// <summary>
        /// How orders are grouped for a cancel: all of them, or only the chosen ones.
        /// </summary>
        public ScalperGroupCancellationMode OrdersGroupCancellationMode { get; set; }

        public ScalperCore.ScalperTool GetTool(double price)
        {
            lock (this.tools)
                return this.tools.TryGetValue(price, out var tool) ? tool : null;
        }

        /// <summary>
        /// Puts the marker at the price, combined with the marker already there.
        /// </summary>
        public void PlaceTool(double price, ScalperCore.ScalperTool tool)
        {
            if (double.IsNaN(price) || tool == null)
                return;

            lock (this.tools)
                this.tools[price] = this.tools.TryGetValue(price, out var existing) && existing != tool ? existing.Combine(tool) : tool;
        }

        /// <summary>
        /// Takes the marker off the price; false when it was not there.
        /// </summary>
        public bool RemoveTool(double price, ScalperCore.ScalperTool tool)
        {
            lock (this.tools)
            {
                if (double.IsNaN(price) || !this.tools.TryGetValue(price, out var existing))
                    return false;

                if (existing == tool)
                {
                    this.tools.Remove(price);
                    return true;
                }

                var rest = existing.Detach(tool) as ScalperCore.ScalperTool;
                if (rest == existing && !existing.Contains(tool))
                    return false;

                if (rest == null)
                    this.tools.Remove(price);
                else
                    this.tools[price] = rest;
                return true;
            }
        }

        /// <summary>
        /// Positions are closed oldest first.
        /// </summary>
        public IComparer<Position> GetPositionComparer() => new PositionFifoComparer();

        /// <summary>
        /// Orders a group cancel applies to: all of them, or the first or last placed one.
        /// </summary>
        public List<IOrder> SelectOrders(List<IOrder> orders)
        {
            var valid = orders.Where(o => o != null).ToList();
            if (valid.Count == 0 || this.OrdersGroupCancellationMode == ScalperGroupCancellationMode.All)
                return valid;

            var byTime = valid.OrderBy(o => (o as Order)?.LastUpdateTime ?? default).ToList();
            return new List<IOrder> { this.OrdersGroupCancellationMode == ScalperGroupCancellationMode.First ? byTime.First() : byTime.Last() };
        }
    }
}
