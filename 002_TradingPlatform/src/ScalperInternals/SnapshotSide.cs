/*
 * Stores three per-side figures, change size, liquidity change count and cumulative, each paired
 * with its previous value. Every assignment through the property first moves the old value into
 * the matching Prev property. PrevSize is a plain stored value and is not shifted.
 */
namespace ScalperInternals
{
    internal class SnapshotSide
    {
        private double prevSize;
        private double changeSize;
        private double prevChangeSize;
        private int liquidityChangesCount;
        private int prevLiquidityChangesCount;
        private double cumulative;
        private double prevCumulative;

        public double PrevSize
        {
            get { return prevSize; }
            internal set { prevSize = value; }
        }

        public double ChangeSize
        {
            get { return changeSize; }
            set
            {
               // Example: with ChangeSize at 5, setting it to 7 leaves ChangeSize 7 and
               // PrevChangeSize 5.
               PrevChangeSize = changeSize;
               changeSize = value;
            }
        }

        public double PrevChangeSize
        {
            get { return prevChangeSize; }
            private set { prevChangeSize = value; }
        }

        public int LiquidityChangesCount
        {
            get { return liquidityChangesCount; }
            internal set
            {
                PrevLiquidityChangesCount = liquidityChangesCount;
                liquidityChangesCount = value;
            }
        }

        public int PrevLiquidityChangesCount
        {
            get { return prevLiquidityChangesCount; }
            private set { prevLiquidityChangesCount = value; }
        }

        public double Cumulative
        {
            get { return cumulative; }
            internal set
            {
                PrevCumulative = cumulative;
                cumulative = value;
            }
        }

        public double PrevCumulative
        {
            get { return prevCumulative; }
            private set { prevCumulative = value; }
        }

        internal void ResetChangeSize()
        {
            // Assigning through the property first copies the old value into Prev, so Prev has to
            // be zeroed afterwards. Swapping these two lines would leave the old value in Prev,
            // and the other two resets follow the same order.
            ChangeSize = 0;
            PrevChangeSize = 0;
        }

        internal void ResetLiquidityChanges()
        {
            LiquidityChangesCount = 0;
            PrevLiquidityChangesCount = 0;
        }

        internal void ResetCumulative()
        {
            Cumulative = 0;
            PrevCumulative = 0;
        }
    }
}
