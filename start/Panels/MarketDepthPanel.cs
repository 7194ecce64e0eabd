/*
 * Shows the symbol's Level 2 book in a control that fills the window inside its non-client margin.
 * The panel keeps the symbol and account in its own fields and copies each into the control. A
 * symbol change picks a matching account and refills the book. Each timer call ticks the control.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The market depth panel: the symbol's Level 2 book by price levels.
    /// </summary>
    internal sealed partial class MarketDepthPanel : Plugin
    {
        private MarketDepthControl depth;
        /// <summary>
        /// The symbol is held here rather than read back from the control.
        /// </summary>
        private Symbol symbol;
        private Account account;

        public override void Initialize()
        {
            base.Initialize();
            // The panel shows a symbol: it takes part in symbol linking.
            this.AllowSymbolLinking = true;
            this.depth = new MarketDepthControl(this.Window.CreateRenderingControl("MarketDepth"), new OrderContext(MARKET_DEPTH, () => this.CurrentSymbol, () => this.CurrentAccount), new FormattedValueProvider());
            this.depth.Initialize();
            this.depth.Localize();
            this.depth.OnThemeChanged();
            this.depth.ContextMenuReady += this.ShowContextMenu;
        }

        public override void Localize()
        {
            base.Localize();
            this.depth?.Localize();
        }

        public override Symbol CurrentSymbol
        {
            get => this.symbol;
            set
            {
                // The chained assignment keeps the field and the control in step, and it needs
                // Initialize to have run.
                this.depth.Symbol = this.symbol = value;
                // The account is set before Populate, so the book is refilled with both values
                // current.
                this.CurrentAccount = AccountOf(value, this.CurrentAccount);
                this.depth.Populate();
                this.SymbolLinking_Out(value);
            }
        }

        public override Account CurrentAccount
        {
            get => this.account;
            set => this.depth.Account = this.account = value;
        }

        protected override void OnLayoutUpdated()
        {
            base.OnLayoutUpdated();
            // No bar sits above the book, so the control takes the margin unchanged.
            if (this.depth != null)
                this.depth.Layout.Margin = this.NonClientMargin;
        }

        public override void OnAsyncTimer()
        {
            base.OnAsyncTimer();
            this.depth?.OnTimerTick();
        }

        public override void OnKeyDown(NativeKeyEventArgs ev)
        {
            // The control handles each key before the base handler does.
            this.depth?.ProcessKeyDown(ev);
            base.OnKeyDown(ev);
        }

        public override void Dispose()
        {
            this.depth?.Dispose();
            base.Dispose();
        }
    }
}
