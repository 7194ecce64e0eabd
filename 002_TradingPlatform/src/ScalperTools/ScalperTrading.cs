using TradingPlatform.BusinessLayer;

namespace ScalperTools
{
    /// <summary>
    /// Markers of the user's orders and positions.
    /// </summary>
    internal static class ScalperTrading
    {
        /// <summary>
        /// Marker of an order or a position. Dragging away from it creates a take profit or a
        /// stop loss marker when the object allows one and has none yet.
        /// </summary>
        internal abstract class TradingToolBase : ScalperCore.ScalperTool, ScalperCore.IDraggableTool
        {
            protected TradingToolBase(ScalperView scalper)
                : base(scalper)
            {
            }

            protected virtual bool AllowTP => false;

            protected virtual bool AllowSL => false;

            protected virtual bool AlreadyHasTp => false;

            protected virtual bool AlreadyHasSl => false;

            /// <summary>
            /// Marker of a new take profit of the object, or null when it can't get one.
            /// </summary>
            public ScalperCore.ScalperTool CreateTakeProfit() => this.AllowTP && !this.AlreadyHasTp ? this.CreateTakeProfitTool() : null;

            /// <summary>
            /// Marker of a new stop loss of the object, or null when it can't get one.
            /// </summary>
            public ScalperCore.ScalperTool CreateStopLoss() => this.AllowSL && !this.AlreadyHasSl ? this.CreateStopLossTool() : null;

            protected virtual ScalperCore.ScalperTool CreateTakeProfitTool() => null;

            protected virtual ScalperCore.ScalperTool CreateStopLossTool() => null;

            /// <summary>
            /// Handles the drop at CurrentDraggedPrice; the base puts the marker back.
            /// </summary>
            public virtual void FinishDrag()
            {
                this.CurrentDraggedPrice = double.NaN;
            }
        }

        /// <summary>
        /// Group of markers of one kind of trading object.
        /// </summary>
        internal abstract class GroupToolBase<T> : ScalperToolGroups.GroupToolBase<T> where T : ScalperCore.ScalperTool
        {
            protected GroupToolBase(ScalperView scalper)
                : base(scalper)
            {
            }
        }
    }
}
