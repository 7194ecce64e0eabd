/*
 * Builds a Time Price Opportunity profile for one span of bars: each bar that passes the session
 * filter adds one letter at every price level it touched, rounded to customStep ticks. Recalculate
 * runs calculateBar over the whole span, and RecalculatePartial redoes only the last bar. Both
 * then call calculateProfile, which derives the POC, singles, value area, midpoint, rotation
 * factor and TPO counts from the shared Profiles dictionary. letterIndex and closeOfProfileLetter
 * carry state from one bar to the next, so bars must be added in index order. Volume details are
 * built on request and cached once the span is complete.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Utils;

    public class TPOChartItem
    {
        /// <summary>
        /// Maps each rounded price level to its letters in the order bars were added, so the last
        /// letter at a level belongs to the most recent bar that touched it.
        /// </summary>
        public Dictionary<double, List<TPOChartLetter>> Profiles = new Dictionary<double, List<TPOChartLetter>>();
        /// <summary>
        /// Maps a bar index to the POC price as it stood right after that bar was added.
        /// </summary>
        public Dictionary<int, double> MigratingPOCs = new Dictionary<int, double>();

        private DateTime leftTime;
        private DateTime rightTime;
        private int leftIndex;
        private int rightIndex;
        private bool splitted;
        private bool pocRay;
        private int prevMergeBarIndexValue = -1;
        /// <summary>
        /// Position in TPOChartLetter.LETTERS used as the identifier for the current bar's letters,
        /// advanced by TPOChartLetter.MoveBarCount after each session bar.
        /// </summary>
        private int letterIndex;
        private double openProfilePrice;
        private double closeProfilePrice;
        private double pocLevel;
        private double midpointLevel;
        private double volumeAreaUpperPrice;
        private double volumeAreaDownPrice;
        private double ibUpperPrice;
        private double ibDownPrice;
        private int tpo;
        private int rf;
        private int tpoUp;
        private int tpoDown;
        private int pocTpoCount;
        private double vaVolume;
        private double profileRange;
        private bool _overloaded;
        private List<double> singles;
        private TPOChartLetterDirection direction = TPOChartLetterDirection.None;
        private TPOChartLetter closeOfProfileLetter;
        private TPOChartItemVolumeInfo _volumeInfo;
        /// <summary>
        /// Cap on letters at one price level and on the number of price levels; reaching either
        /// sets Overloaded and stops adding letters for the current bar.
        /// </summary>
        private const int MAX_TPO = 5000;

        public DateTime LeftTime
        {
            get => this.leftTime;
            private set => this.leftTime = value;
        }

        public DateTime RightTime
        {
            get => this.rightTime;
            private set => this.rightTime = value;
        }

        public int LeftIndex
        {
            get => this.leftIndex;

            private set => this.leftIndex = value;
        }

        public int RightIndex
        {
            get => this.rightIndex;

            private set => this.rightIndex = value;
        }

        public bool Splitted
        {
            get => this.splitted;

            set => this.splitted = value;
        }

        public bool POCRay
        {
            get => this.pocRay;

            set => this.pocRay = value;
        }

        public int prevMergeBarIndex
        {
            get => this.prevMergeBarIndexValue;

            set => this.prevMergeBarIndexValue = value;
        }

        public double OpenProfilePrice
        {
            get => this.openProfilePrice;

            private set => this.openProfilePrice = value;
        }

        public double CloseProfilePrice
        {
            get => this.closeProfilePrice;

            private set => this.closeProfilePrice = value;
        }

        public double POCLevel
        {
            get => this.pocLevel;

            private set => this.pocLevel = value;
        }

        public double MidPointLevel
        {
            get => this.midpointLevel;

            private set => this.midpointLevel = value;
        }

        public double VolumeAreaUpperPrice
        {
            get => this.volumeAreaUpperPrice;

            private set => this.volumeAreaUpperPrice = value;
        }

        public double VolumeAreaDownPrice
        {
            get => this.volumeAreaDownPrice;

            private set => this.volumeAreaDownPrice = value;

        }

        public double IBUpperPrice
        {
            get => this.ibUpperPrice;

            private set => this.ibUpperPrice = value;

        }

        public double IBDownPrice
        {
            get => this.ibDownPrice;

            private set => this.ibDownPrice = value;

        }

        /// <summary>
        /// While no initial-balance bar has been seen, the sentinels from the constructor leave
        /// Upper below Down, so the range reads 0 instead of a huge negative number. The
        /// subtraction uses decimal to avoid binary rounding noise.
        /// </summary>
        public double IB_Range => this.IBUpperPrice < this.IBDownPrice ? 0 : (double)((decimal)this.IBUpperPrice - (decimal)this.IBDownPrice);

        public int TPO
        {
            get => this.tpo;
            private set => this.tpo = value;
        }

        public int RF
        {
            get => this.rf;
            private set => this.rf = value;
        }

        public int TPO_Up
        {
            get => this.tpoUp;
            private set => this.tpoUp = value;
        }

        public int TPO_Down
        {
            get => this.tpoDown;
            private set => this.tpoDown = value;
        }

        public int POC_TPO_Count
        {
            get => this.pocTpoCount;
            private set => this.pocTpoCount = value;
        }

        public double VA_Volume
        {
            get => this.vaVolume;
            private set => this.vaVolume = value;
        }

        public double VA_Range => (double)((decimal)this.VolumeAreaUpperPrice - (decimal)this.VolumeAreaDownPrice);

        public double Profile_Range
        {
            get => this.profileRange;
            private set => this.profileRange = value;
        }

        public bool Overloaded
        {
            get => this._overloaded;
            private set => this._overloaded = value;
        }

        public List<double> Singles
        {
            get => this.singles;
            private set => this.singles = value;
        }

        public TPOChartLetterDirection Direction
        {
            get => this.direction;
            private set => this.direction = value;
        }

        public TPOChartItem(DateTime leftTime, DateTime rightTime)
        {
            this.LeftTime = leftTime;
            this.RightTime = rightTime;
            // Sentinel extremes, so the first initial-balance bar sets both bounds through the max
            // and min comparisons in calculateBar.
            this.IBDownPrice = double.MaxValue;
            this.IBUpperPrice = double.MinValue;
        }


        /// <summary>
        /// Adds letters to whatever Profiles already holds and does not clear it first. Every bar
        /// from leftIndex to rightIndex goes through calculateBar, then the summary values are
        /// rebuilt once at the end.
        /// </summary>
        public void Recalculate(HistoricalData data, int leftIndex, int rightIndex, int customStep, double vaPercent, ISessionsContainer sessionsContainer, long initialBalanceRange)
        {
            this.LeftIndex = leftIndex;
            this.RightIndex = rightIndex;
            // The open bar and its time are worked out once for the span, so every bar is measured
            // against the same first session bar for letter types, migrating POC and initial
            // balance.
            var (openBarIndex, closeBarIndex) = this.CalculateOpenCloseProfileIndex(data, sessionsContainer);
            double priceStep = customStep * data.Symbol.TickSize;
            double openProfilePrice = (double)CoreMath.RoundToIncrement(data[openBarIndex, SeekOriginHistory.Begin][PriceType.Open], priceStep);
            long leftIndexTicksLeft = data[openBarIndex, SeekOriginHistory.Begin].TicksLeft;

            for (int i = leftIndex; i <= rightIndex; i++)
            {
                this.calculateBar(data[i, SeekOriginHistory.Begin], data.Symbol, i, customStep, sessionsContainer,
                                  openBarIndex, closeBarIndex, initialBalanceRange, openProfilePrice,
                                  leftIndexTicksLeft);
            }

            this.calculateProfile(data, customStep, vaPercent, sessionsContainer);
        }

        /// <summary>
        /// Updates the item when only the newest bar changed (newBar false) or a bar was appended
        /// (newBar true). Either way the last bar of data is added through calculateBar again.
        /// </summary>
        public void RecalculatePartial(HistoricalData data, bool newBar, int customStep, double vaPercent, ISessionsContainer sessionsContainer, long initialBalanceRange)
        {
            int index = data.Count - 1;

            if (newBar == false)
            {
                // Steps the letter back one bar so the updated bar reuses its identifier. This
                // only happens under the same session condition that made calculateBar advance it.
                if (sessionsContainer == null || sessionsContainer.ContainsDate(data[index, SeekOriginHistory.Begin].TicksLeft))
                    this.letterIndex = TPOChartLetter.MoveBarCount(false, this.letterIndex);
                // Removes the previous letters of the bar being redone. Only the last letter at
                // each level can belong to it, because the letters for this index were the last
                // ones added.
                foreach (var letterKVP in this.Profiles)
                {
                    var lastLetter = letterKVP.Value.LastOrDefault();
                    if (lastLetter != null && lastLetter.BarIndex == index)
                    {
                        letterKVP.Value.RemoveAt(letterKVP.Value.Count - 1);
                    }
                }
            }
            else
            {
                // A new bar extends the span. Its letter index is already advanced, because
                // calculateBar moved it forward after the previous bar.
                this.RightIndex = data.Count - 1;
            }

            // Computed after RightIndex changes, so the close bar search starts from the new last
            // bar.
            var (openBarIndex, closeBarIndex) = this.CalculateOpenCloseProfileIndex(data, sessionsContainer);
            double priceStep = customStep * data.Symbol.TickSize;
            double openProfilePrice = (double)CoreMath.RoundToIncrement(data[openBarIndex, SeekOriginHistory.Begin][PriceType.Open], priceStep);
            long leftIndexTicksLeft = data[openBarIndex, SeekOriginHistory.Begin].TicksLeft;
            this.calculateBar(data[index, SeekOriginHistory.Begin], data.Symbol, index, customStep, sessionsContainer,
                              openBarIndex, closeBarIndex, initialBalanceRange, openProfilePrice, leftIndexTicksLeft);

            this.calculateProfile(data, customStep, vaPercent, sessionsContainer);
        }

        /// <summary>
        /// Resets all derived values and the letter sequence and restores the initial-balance
        /// sentinels. The cached volume info is kept; ClearVolumeCache discards it.
        /// </summary>
        public void Clear()
        {
            this.Profiles.Clear();
            this.MigratingPOCs.Clear();
            this.Singles?.Clear();
            this.OpenProfilePrice = 0;
            this.CloseProfilePrice = 0;
            this.POCLevel = 0;
            this.MidPointLevel = 0;
            this.VolumeAreaUpperPrice = 0;
            this.VolumeAreaDownPrice = 0;
            this.TPO = 0;
            this.RF = 0;
            this.TPO_Up = 0;
            this.TPO_Down = 0;
            this.POC_TPO_Count = 0;
            this.VA_Volume = 0;
            this.Profile_Range = 0;
            this.closeOfProfileLetter = null;
            this.Overloaded = false;
            this.Direction = TPOChartLetterDirection.None;
            this.letterIndex = 0;
            this.IBDownPrice = double.MaxValue;
            this.IBUpperPrice = double.MinValue;
        }

        /// <summary>
        /// Adds one bar's letters to Profiles, one per price step from the rounded low to the
        /// rounded high. It then records the migrating POC, advances the letter index and widens
        /// the initial balance. Example: with tick 0.25 and customStep 4, the step is 1.0, and a
        /// bar rounded to low 100 and high 103 adds letters at 100, 101, 102 and 103.
        /// </summary>
        private void calculateBar(
            IHistoryItem bar,
            Symbol symbol,
            int barIndex,
            int customStep,
            ISessionsContainer sessionsContainer,
            int openBarIndex, int closeBarIndex,
            long initialBalanceRange,
            double firstProfilePrice,
            long firstBarTicksLeft)
        {
            // Bars outside the sessions add no letters and do not advance letterIndex.
            if (sessionsContainer != null && sessionsContainer.ContainsDate(bar.TicksLeft) == false)
                return;

            var direction = TPOChartLetterDirection.None;
            if (bar[PriceType.Open] > bar[PriceType.Close])
                direction = TPOChartLetterDirection.Down;
            else if (bar[PriceType.Close] > bar[PriceType.Open])
                direction = TPOChartLetterDirection.Up;

            var priceStep = customStep * symbol.TickSize;
            var low = (decimal)CoreMath.RoundToIncrement(bar[PriceType.Low], priceStep);
            var high = (decimal)CoreMath.RoundToIncrement(bar[PriceType.High], priceStep);
            var open = (decimal)CoreMath.RoundToIncrement(bar[PriceType.Open], priceStep);
            var close = (decimal)CoreMath.RoundToIncrement(bar[PriceType.Close], priceStep);
            var halfback = (decimal)CoreMath.RoundToIncrement((bar[PriceType.High] + bar[PriceType.Low]) / 2, priceStep);

            // Steps in decimal so repeated additions of the step do not drift. The loop price must
            // match the rounded open, close and halfback exactly for the equality checks below.
            for (decimal currentPrice = low; currentPrice <= high; currentPrice += (decimal)priceStep)
            {
                if (!this.Profiles.TryGetValue((double)currentPrice, out List<TPOChartLetter> letters))
                    this.Profiles[(double)currentPrice] = letters = new List<TPOChartLetter>();

                var letterType = TPOChartLetterType.None;

                // The open and close of the whole profile take priority and replace the per-bar
                // flags at that level. Otherwise several flags can combine, for example OpenOfBar
                // and Halfback when both fall on the same level.
                if (barIndex == openBarIndex && currentPrice == open)
                {
                    letterType = TPOChartLetterType.OpenOfProfile;
                }
                else if (barIndex == closeBarIndex && currentPrice == close)
                {
                    letterType = TPOChartLetterType.CloseOfProfile;
                }
                else
                {
                    if (currentPrice == open)
                        letterType |= TPOChartLetterType.OpenOfBar;

                    if (currentPrice == close)
                        letterType |= TPOChartLetterType.CloseOfBar;

                    if (currentPrice == halfback)
                        letterType |= TPOChartLetterType.Halfback;
                }


                var letter = new TPOChartLetter()
                {
                    Identifier = TPOChartLetter.LETTERS[this.letterIndex].ToString(),
                    Direction = direction,
                    BarIndex = barIndex,
                    LetterType = letterType
                };
                letters.Add(letter);

                // The letter that reaches the cap is still kept, but the rest of this bar is
                // skipped, including the migrating POC and the initial balance update.
                if (letters.Count >= MAX_TPO || this.Profiles.Count >= MAX_TPO)
                {
                    this.Overloaded = true;
                    return;
                }

                // Only one letter holds CloseOfProfile at a time. A newer close letter downgrades
                // the earlier one to None.
                if (letterType.HasFlag(TPOChartLetterType.CloseOfProfile))
                {
                    if (this.closeOfProfileLetter != null)
                    {
                        this.closeOfProfileLetter.LetterType = TPOChartLetterType.None;
                    }

                    this.closeOfProfileLetter = letter;
                }
            }


            // The running POC is the busiest level nearest the midpoint between the profile's open
            // price and this bar's close. Its last letter is flagged so the POC path can be drawn.
            var closeProfilePrice = this.getProfilePrice(firstProfilePrice, (double)close);
            var migratingLetters = this.Profiles[closeProfilePrice];
            if (migratingLetters != null && migratingLetters.Count > 0)
                migratingLetters.Last().MigratinPOC = true;

            this.MigratingPOCs[barIndex] = closeProfilePrice;

            // Advanced only for bars that pass the session filter, so letters run on without gaps
            // across excluded bars.
            this.letterIndex = TPOChartLetter.MoveBarCount(true, this.letterIndex);

            // The initial balance covers bars that start less than initialBalanceRange ticks after
            // the first session bar of the span. It is built from the rounded high and low.
            if (bar.TicksLeft - firstBarTicksLeft < initialBalanceRange)
            {
                if ((double)high > this.IBUpperPrice)
                    this.IBUpperPrice = (double)high;
                if ((double)low < this.IBDownPrice)
                    this.IBDownPrice = (double)low;
            }
        }

        /// <summary>
        /// Rebuilds every summary value from the current Profiles. Each part has its own try/catch,
        /// so a failure resets only that part to 0 or null and the later parts still run.
        /// </summary>
        private void calculateProfile(HistoricalData data, int customStep, double vaPercent, ISessionsContainer sessionsContainer)
        {
            var priceStep = customStep * data.Symbol.TickSize;

            var (openBarIndex, closeBarIndex) = this.CalculateOpenCloseProfileIndex(data, sessionsContainer);

            this.OpenProfilePrice = (double)CoreMath.RoundToIncrement(data[openBarIndex, SeekOriginHistory.Begin][PriceType.Open], priceStep);
            this.CloseProfilePrice = (double)CoreMath.RoundToIncrement(data[closeBarIndex, SeekOriginHistory.Begin][PriceType.Close], priceStep);

            // Equal open and close leave Direction unchanged, which is None after construction or
            // Clear.
            if (this.OpenProfilePrice > this.CloseProfilePrice)
                this.Direction = TPOChartLetterDirection.Down;
            else if (this.CloseProfilePrice > this.OpenProfilePrice)
                this.Direction = TPOChartLetterDirection.Up;

            try
            {
                // Ties among the busiest levels go to the one closest to the midpoint of the open
                // and close prices. POC_TPO_Count is only updated when that level exists.
                this.POCLevel = this.getProfilePrice(this.OpenProfilePrice, this.CloseProfilePrice);

                if (this.Profiles.TryGetValue(this.POCLevel, out List<TPOChartLetter> pocProfiles))
                {
                    this.POC_TPO_Count = pocProfiles.Count;
                }
            }
            catch
            {
                this.POCLevel = 0;
            }

            try
            {

                List<double> singles = new List<double>();

                // Levels are scanned in the direction of the profile: ascending when Up,
                // descending otherwise, including None.
                var profiles =
                    this.Direction == TPOChartLetterDirection.Up
                        ? this.Profiles.OrderBy(c => c.Key).ToList()
                        : this.Profiles.OrderByDescending(c => c.Key).ToList();

                bool startedSinglesOver = false;

                int firstDoublePosition = -1;
                int lastDoublePosition = -1;

                // Finds the first and last levels with more than one letter, so single-letter
                // tails at either end are not counted as singles.
                for (int i = 0; i < profiles.Count; i++)
                {
                    if (firstDoublePosition == -1)
                    {
                        if(profiles[i].Value.Count > 1)
                        {   
                            firstDoublePosition = i; 
                        }
                    }
                    if(profiles[i].Value.Count > 1)
                    {
                        lastDoublePosition = i;
                    }                    
                }

                // Between those bounds, each run of consecutive single-letter levels adds only the
                // first level met in scan order. Example: ascending counts [2,1,1,3,1,2] on an Up
                // profile give singles at positions 1 and 4.
                if(firstDoublePosition != -1 && lastDoublePosition != -1)
                {
                    for (int i = firstDoublePosition; i < lastDoublePosition; i++)
                    {
                        if (profiles[i].Value.Count == 1)
                        {
                            if (startedSinglesOver == false)
                            {
                                singles.Add(profiles[i].Key);
                                startedSinglesOver = true;
                            }
                        }
                        else
                        {
                            startedSinglesOver = false;
                        }
                    }
                }

                this.Singles = singles;
            }
            catch
            {
                this.Singles = null;
            }

            // Both the value area and the midpoint below use the list ordered from highest to
            // lowest price.
            var tpoCount = this.Profiles.Sum(c => c.Value.Count);
            var sortedProfiles = this.Profiles.OrderByDescending(c => c.Key).ToList();

            try
            {
                if (this.Profiles.Count > 0)
                {
                    var vaVolume = this.Profiles[this.POCLevel].Count;

                    int upperPosition, downPosition;
                    // Both edges of the value area start at the POC. A POC of 0 that is not a key
                    // makes the lookup throw, and the catch zeroes the area.
                    upperPosition = downPosition = sortedProfiles.IndexOf(sortedProfiles.First(p => p.Key == this.POCLevel));

                    // vaPercent is a fraction of all letters. At each step the neighbour above and
                    // the neighbour below are compared, and the busier one is taken; a tie goes
                    // up, and a missing neighbour counts as 0. Example: counts [1,3,5,4,2] from
                    // high to low, POC 5, 0.7: 5/15 grows to 9/15 by taking 4 below, then to 12/15
                    // by taking 3 above, and the loop stops.
                    while ((double)vaVolume / (double)tpoCount < vaPercent)
                    {
                        int upperVolume = upperPosition > 0 ? sortedProfiles[upperPosition - 1].Value.Count : 0;
                        int downVolume = downPosition < sortedProfiles.Count - 1 ? sortedProfiles[downPosition + 1].Value.Count : 0;

                        if (downVolume > upperVolume)
                        {
                            vaVolume += downVolume;
                            downPosition++;
                        }
                        else
                        {
                            vaVolume += upperVolume;
                            upperPosition--;
                        }
                    }

                    this.VolumeAreaUpperPrice = sortedProfiles[upperPosition].Key;
                    this.VolumeAreaDownPrice = sortedProfiles[downPosition].Key;
                    // The profile range runs from the highest to the lowest level, subtracted in
                    // decimal.
                    this.Profile_Range = (double)((decimal)sortedProfiles.First().Key - (decimal)sortedProfiles.Last().Key);
                }
                else
                {
                    this.VolumeAreaDownPrice = 0;
                    this.VolumeAreaUpperPrice = 0;
                    this.Profile_Range = 0;
                }
            }
            catch
            {
                this.VolumeAreaDownPrice = 0;
                this.VolumeAreaUpperPrice = 0;
            }

            // The midpoint lies between the highest and lowest levels, rounded back to the price
            // step.
            this.MidPointLevel = sortedProfiles.Any() == false ? 0 : (double)CoreMath.RoundToIncrement((sortedProfiles.First().Key + sortedProfiles.Last().Key) / 2, priceStep);
            this.TPO = tpoCount;


            // Rotation factor over the span's session bars. Each bar adds +1 or -1 when its high
            // is above or below the previous high, and the same again for its low. Example: H10/L8
            // followed by H11/L8 gives +1, then H10/L7 gives -2, for a total of -1.
            int rf = 0;
            double prevHigh = 0;
            double prevLow = 0;
            bool hasPrev = false;
            for (int i = this.LeftIndex; i <= this.RightIndex; i++)
            {
                if (sessionsContainer == null || sessionsContainer.ContainsDate(data[i, SeekOriginHistory.Begin].TicksLeft) == true)
                {
                    var high = data[i, SeekOriginHistory.Begin][PriceType.High];
                    var low = data[i, SeekOriginHistory.Begin][PriceType.Low];

                    // The first session bar of the span only sets the reference point.
                    if (hasPrev)
                    {
                        if (high > prevHigh)
                            rf++;
                        else if (high < prevHigh)
                            rf--;

                        if (low > prevLow)
                            rf++;
                        else if (low < prevLow)
                            rf--;
                    }


                    prevHigh = high;
                    prevLow = low;
                    hasPrev = true;
                }
            }
            this.RF = rf;

            // Letters at the POC level itself count toward neither side.
            var upperTPO = 0;
            var downTPO = 0;
            foreach (var pair in this.Profiles)
            {
                if (pair.Key == this.POCLevel)
                    continue;

                if (pair.Key > this.POCLevel)
                    upperTPO += pair.Value.Count;
                else
                    downTPO += pair.Value.Count;
            }

            this.TPO_Down = downTPO;
            this.TPO_Up = upperTPO;
        }

        /// <summary>
        /// Returns the price of the level with the most letters, choosing among ties the one
        /// nearest the average of first and last. Returns 0 when Profiles is empty.
        /// </summary>
        private double getProfilePrice(double first, double last)
        {
            if (this.Profiles.Any() == false)
            {
                return 0;
            }

            var maxTpoCount = this.Profiles.Values.Max(c => c.Count);
            var sameTpoProfiles = this.Profiles.Where(c => c.Value.Count == maxTpoCount);

            if (sameTpoProfiles.Any() == false)
                return 0;

            var midPriceDistance = (first + last) / 2;
            var closesProfileInfo = sameTpoProfiles.OrderBy(c => Math.Abs(midPriceDistance - c.Key)).First();
            return closesProfileInfo.Key;
        }

        /// <summary>
        /// Without active sessions the span's own ends are returned. Otherwise it finds the first
        /// and last bars whose time falls inside a session.
        /// </summary>
        public (int, int) CalculateOpenCloseProfileIndex(HistoricalData data, ISessionsContainer sessionsContainer)
        {
            int openIndex = this.LeftIndex;
            int closeIndex = this.RightIndex;

            if (sessionsContainer != null && sessionsContainer.ActiveSessions.Any())
            {
                // The search may move past RightIndex; it gives up and falls back to LeftIndex
                // only after running off the end of data.
                while (sessionsContainer.ContainsDate(data[openIndex, SeekOriginHistory.Begin].TicksLeft) == false)
                {
                    openIndex++;
                    if (openIndex > data.Count - 1)
                    {
                        openIndex = this.LeftIndex;
                        break;
                    }
                }

                // Likewise, this search may move below LeftIndex and falls back to RightIndex only
                // after passing index 0.
                while (sessionsContainer.ContainsDate(data[closeIndex, SeekOriginHistory.Begin].TicksLeft) == false)
                {
                    closeIndex--;
                    if (closeIndex < 0)
                    {
                        closeIndex = this.RightIndex;
                        break;
                    }
                }
            }

            return (openIndex, closeIndex);
        }

        /// <summary>
        /// Returns null until volume analysis has started. The result is built with the current
        /// value area bounds.
        /// </summary>
        public TPOChartItemVolumeInfo GetTPOChartItemVolumeInfo(HistoricalData data, ISessionsContainer sessionsContainer)
        {
            if (this._volumeInfo != null)
                return this._volumeInfo;

            if (data.VolumeAnalysisCalculationProgress == null)
                return null;

            TPOChartItemVolumeInfo res = new TPOChartItemVolumeInfo(data, this.LeftIndex, this.RightIndex, sessionsContainer, this.VolumeAreaUpperPrice, this.VolumeAreaDownPrice);
            // The result is cached only when the volume analysis progress index is at or before
            // LeftIndex and the span's RightTime has already passed. Otherwise a fresh result is
            // built on every call.
            if (data.VolumeAnalysisCalculationProgress.ProgressBarIndex <= this.LeftIndex && this.RightTime < Core.Instance.TimeUtils.DateTimeUtcNow)
                this._volumeInfo = res;
            return res;
        }

        /// <summary>
        /// Forces the next GetTPOChartItemVolumeInfo call to rebuild the volume info from the
        /// current values.
        /// </summary>
        public void ClearVolumeCache()
        {
            this._volumeInfo = null;
        }
    }
}
