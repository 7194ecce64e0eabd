/*
 * Shows a Level 1 bar above a price ladder in one window, both built in Initialize and both fed
 * the same symbol. Setting the symbol updates the bar and the ladder, picks a matching account,
 * refills the ladder and clears the centred flag. The timer then centres the ladder once it has a
 * height, and ticks it on every call. Layout keeps the bar in a strip of Level1Height at the top
 * and starts the ladder below it.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Level1Bar;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Controls;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The DOM ladder panel: the symbol's Level 1 bar over the price ladder with its Level 2 sizes.
    /// </summary>
    internal sealed partial class LadderPanel : Plugin
    {
        /// <summary>
        /// Used both as the bar's height and as the extra top margin of the ladder, so changing it
        /// moves both and keeps them from overlapping.
        /// </summary>
        private const int Level1Height = 45;
        private Level1BarManager level1;
        private DOMControl dom;
        private Account account;
        /// <summary>
        /// False after each symbol change until the timer has centred the ladder once.
        /// </summary>
        private bool centred;

        public override void Initialize()
        {
            base.Initialize();
            // The panel shows a symbol: it takes part in symbol linking.
            this.AllowSymbolLinking = true;
            this.level1 = new Level1BarManager(this.Window) { FormattedValueProvider = new FormattedValueProvider() };
            this.level1.Initialize();
            // The lambdas read the symbol and account at the time an order is built, so orders
            // follow the panel's current values.
            this.dom = new DOMControl(this.Window.CreateRenderingControl("DOM"), new OrderContext(LADDER_VIEW, () => this.CurrentSymbol, () => this.CurrentAccount), this.Window, new FormattedValueProvider());
            this.dom.Initialize();
            this.dom.Localize();
            this.dom.OnThemeChanged();
            this.dom.ContextMenuReady += this.ShowContextMenu;
            // Right-clicks ask the renderer under the mouse for its menu, and the ladder's ready
            // menu is shown by the panel.
            this.dom.ContextMenuRequested = this.dom.GetHoverRendererContextMenu;
        }

        public override void Localize()
        {
            base.Localize();
            this.dom?.Localize();
        }

        public override Symbol CurrentSymbol
        {
            // The Level 1 bar is the only store of the symbol, so the getter gives null before
            // Initialize.
            get => this.level1?.Symbol;
            set
            {
                this.level1.Symbol = value;
                this.dom.Symbol = value;
                // The account is set before Populate, so the ladder is refilled with the symbol
                // and its account both in place.
                this.CurrentAccount = AccountOf(value, this.CurrentAccount);
                this.dom.Populate();
                this.centred = false;
                this.SymbolLinking_Out(value);
            }
        }

        public override Account CurrentAccount
        {
            get => this.account;
            // The chained assignment keeps the field and the ladder's account equal, and it needs
            // Initialize to have run.
            set => this.dom.Account = this.account = value;
        }

        protected override void OnLayoutUpdated()
        {
            base.OnLayoutUpdated();
            if (this.dom == null)
                return;
            // Example: with a non-client top margin of 20, the bar fills 20 to 65 and the ladder's
            // top margin becomes 65.
            this.level1.OnLayoutUpdated(this.NonClientMargin, height: Level1Height);
            this.dom.Layout.Margin = new NativeThickness(this.NonClientMargin).AddTop(Level1Height);
        }

        public override void OnAsyncTimer()
        {
            base.OnAsyncTimer();
            // Setting the symbol centres the ladder on the price for the control's height, which it
            // gets only when its window is laid out: centre it again once it has its size.
            if (this.dom != null && !this.centred && this.CurrentSymbol != null && this.dom.Bounds.Height > 0)
            {
                // This runs at most once per symbol, because the flag stays set until the symbol
                // changes.
                this.dom.ResetScale();
                this.centred = true;
            }
            this.dom?.OnTimerTick();
        }

        public override void OnKeyDown(NativeKeyEventArgs ev)
        {
            // The ladder sees each key before the base handler does.
            this.dom?.ProcessKeyDown(ev);
            base.OnKeyDown(ev);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.level1?.OnThemeChanged();
        }

        public override void Dispose()
        {
            this.level1?.Dispose();
            this.dom?.Dispose();
            base.Dispose();
        }
    }
}
