using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Level1Bar;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The symbol's Level 1 bar, alone until the ladder panel (the bar over the DOM ladder) is in the build.
    /// </summary>
    internal sealed class Level1Panel : Plugin
    {
        private Level1BarManager level1;

        public override void Initialize()
        {
            base.Initialize();
            this.level1 = new Level1BarManager(this.Window) { FormattedValueProvider = new FormattedValueProvider() };
            this.level1.Initialize();
        }

        public override Symbol CurrentSymbol
        {
            get => this.level1?.Symbol;
            set => this.level1.Symbol = value;
        }

        protected override void OnLayoutUpdated()
        {
            base.OnLayoutUpdated();
            this.level1?.OnLayoutUpdated(this.NonClientMargin);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.level1?.OnThemeChanged();
        }

        public override void Dispose()
        {
            this.level1?.Dispose();
            base.Dispose();
        }
    }
}
