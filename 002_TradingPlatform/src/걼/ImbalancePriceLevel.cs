/*
 * Per-price imbalance flags and coloring-level indexes for one level of a bar; the calculator
 * writes them and the zone builder reads them.
 */
namespace 걼
{
    internal class ImbalancePriceLevel
    {
        /// <summary>
        /// Index into the config's sorted imbalance levels. It holds -1 after a tested threshold
        /// failed to match on this side.
        /// </summary>
        public int ImbalanceBuyColoringLevelIndex
        {
            get { return imbalanceBuyColoringLevelIndex; }
            set { imbalanceBuyColoringLevelIndex = value; }
        }

        public int ImbalanceSellColoringLevelIndex
        {
            get { return imbalanceSellColoringLevelIndex; }
            set { imbalanceSellColoringLevelIndex = value; }
        }

        /// <summary>
        /// True for the lowest or highest price of the bar; only these levels get real
        /// HasNoBuyVolume and HasNoSellVolume values, and the calculator clears both flags
        /// elsewhere.
        /// </summary>
        public bool IsTopBottomLevel
        {
            get { return IsBottomLevel || IsTopLevel; }
        }

        /// <summary>
        /// True only when the level has both buy and sell volume.
        /// </summary>
        public bool IsUnfinished
        {
            get { return !HasNoBuyVolume && !HasNoSellVolume; }
        }

        public bool IsCombinedPOC
        {
            get { return isCombinedPOC; }
            set { isCombinedPOC = value; }
        }

        public bool IsBuyImbalance;

        public bool IsSellImbalance;

        private int imbalanceBuyColoringLevelIndex;

        private int imbalanceSellColoringLevelIndex;

        public bool IsTopLevel;

        public bool IsBottomLevel;

        public bool HasNoBuyVolume;

        public bool HasNoSellVolume;

        private bool isCombinedPOC;
    }
}
