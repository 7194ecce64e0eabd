/*
 * Holds the state shared by ladder-style market depth views: the symbol and account, the pixel
 * layout, current prices, rows and scroll and animation state. Setting Symbol recomputes whether
 * implied book data is supported, and setting Height recomputes how many tick rows fit on screen.
 * IsTradingAllowed and HasNoData derive answers from the current symbol and account.
 * RecalculateItems, ResetScale, the scroll methods, TimerTick and Dispose are empty hooks, and
 * Settings exposes no parameters. Derived models fill in this behaviour.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Model
{
    /// <summary>
    /// Represents market data entries using ladder model. Base class for LadderView, Official DOM, MT DOM, etc.
    /// </summary>
    public class Level2ModelBase : ICustomizable, IDisposable
    {
        /// <summary>
        /// Level2 symbol
        /// </summary>
        private Symbol symbol;

        /// <summary>
        /// Associated account
        /// </summary>
        private Account account;

        public ScrollMode ScrollMode;

        public ConcurrentQueue<double> animationQueue;

        /// <summary>
        /// Flag shows whether quote is missing on reset scale
        /// </summary>
        protected bool isNoQuoteOnResetScale;

        protected int height;

        /// <summary>
        /// Symbol
        /// </summary>
        public virtual Symbol Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
                // This is recomputed on every assignment: a null symbol gives false, and otherwise
                // the implied order book rule must return Allowed.
                SupportImpliedBook = symbol != null
                    && Core.Instance.RulesManager.IsAllowed(RuleNames.ImpliedOrderBook, Symbol).Status == TradingOperationStatus.Allowed;
            }
        }

        /// <summary>
        /// Account
        /// </summary>
        public virtual Account Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// Returns true when trading allowed on the current connectionId, symbol and account
        /// </summary>
        public bool IsTradingAllowed
        {
            // Checks run in order: a missing symbol or account refuses trading, a Company symbol
            // allows it without asking the rules manager, and otherwise only a CanNotBeExecuted
            // result from the trading rule refuses it.
            get
            {
                if (Symbol == null)
                    return false;
                if (Account == null)
                    return false;
                if (Symbol.SymbolType == SymbolType.Company)
                    return true;
                if (Core.Instance.RulesManager.IsAllowed(RuleNames.Trading, Account, Symbol).Status == TradingOperationStatus.CanNotBeExecuted)
                    return false;
                return true;
            }
        }
        private bool supportImpliedBook;

        /// <summary>
        /// Gets whether isNoQuoteOnResetScale
        /// </summary>
        public bool IsNoQuoteOnResetScale
        {
            get { return isNoQuoteOnResetScale; }
        }

        public int Height
        {
            get { return height; }
            set
            {
                height = value;
                // The count is rounded up so that a partly visible row still counts; a height of
                // 100 with 19-pixel ticks gives 100 / 19 = 5.26, rounded up to 6. Changing
                // Tick_HeightPixel later does not update the count until Height is set again.
                TickOnScalperCount = (int)Math.Ceiling((double)(height / (double)Tick_HeightPixel));
            }
        }

        public bool SupportImpliedBook
        {
            get => supportImpliedBook;
            private set => supportImpliedBook = value;
        }

        /// <summary>
        /// Assigning this public field directly skips BookTypeChanged; only the BookType setter
        /// raises the event.
        /// </summary>
        public ImplicitOrderBookType bookType;

        public ImplicitOrderBookType BookType
        {
            get => bookType;
            set
            {
                bookType = value;
                // The event fires on every assignment, even when the new value equals the old one.
                BookTypeChanged?.Invoke();
            }
        }
        public event Action BookTypeChanged;

        private int tickOnScalperCount;

        /// <summary>
        /// How many not null prices on the screen
        /// </summary>
        public int TickOnScalperCount
        {
            get { return tickOnScalperCount; }
            protected set { tickOnScalperCount = value; }
        }

        public Rectangle ScalperRectangle;

        /// <summary>
        /// This is the pixel height of one ladder row; the columns use it to place row i at i times
        /// this value.
        /// </summary>
        public int Tick_HeightPixel = 19;

        private double currentBid;

        public double CurrentBid
        {
            get { return currentBid; }
            protected set { currentBid = value; }
        }

        private double currentAsk;

        public double CurrentAsk
        {
            get { return currentAsk; }
            protected set { currentAsk = value; }
        }

        private double currentHigh;

        public double CurrentHigh
        {
            get { return currentHigh; }
            protected set { currentHigh = value; }
        }

        private double currentLow;

        public double CurrentLow
        {
            get { return currentLow; }
            protected set { currentLow = value; }
        }

        protected double maxSize;

        /// <summary>
        /// The default is 200 before any derived model changes it.
        /// </summary>
        protected double MaxUserVolume = 200;

        public List<ScalperDataItemBase> Items;

        private object objectSynchronizer;

        public Level2ModelBase()
        {
            // The synchronizer object is created once here and cannot be replaced afterwards,
            // because its setter is private.
            ObjectSynchronizer = new object();
            Items = new List<ScalperDataItemBase>();
            animationQueue = new ConcurrentQueue<double>();
            ScrollMode = ScrollMode.NoScroll;
        }

        /// <summary>
        /// Gets maxSize
        /// </summary>
        public double MaxSize
        {
            get { return maxSize; }
        }

        /// <summary>
        /// Virtual so that derived models can report a row count that does not come from Items.
        /// </summary>
        public virtual int ItemsCount { get { return Items.Count; } }

        /// <summary>
        /// Recalcualtes items
        /// </summary>
        public virtual void RecalculateItems()
        {
        }

        public virtual void ResetScale()
        {
        }

        internal virtual void ScrollUp(int ticks)
        {
        }

        internal virtual void ScrollDown(int ticks)
        {
        }

        public bool HasNoData
        {
            // Data is missing when there is no symbol, the symbol is in the Fake state, or both
            // Bid and Ask are NaN. If only one side is NaN, the model still has data.
            get { return symbol == null || symbol.State == BusinessObjectState.Fake || (double.IsNaN(symbol.Bid) && double.IsNaN(symbol.Ask)); }
        }

        public object ObjectSynchronizer
        {
            get => objectSynchronizer; private set => objectSynchronizer = value;
        }

        public virtual void Dispose()
        {
            
        }

        /// <summary>
        /// The getter builds a new empty list on each read, and the setter ignores its value, so
        /// this base model exposes no user parameters.
        /// </summary>
        public virtual IList<SettingItem> Settings
        {
            //Returns list of parameters, shown to user
            get => new List<SettingItem>();
            set
            {
            }
        }

        public virtual void TimerTick()
        {

        }
    }
}
