namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Collections.Generic;
    using TradingPlatform.BusinessLayer;
    /// <summary>
    /// A table alert action that trades: it runs for the symbol of the row that fired the alert, or
    /// across everything when the row has no symbol.
    /// </summary>
    public abstract class TradingTableAlertAction : TableAlertAction
    {
        protected TradingTableAlertAction(AlertBase alert) : base(alert)
        {
        }

        protected TradingTableAlertAction(TradingTableAlertAction origin, AlertBase alert) : base(origin, alert)
        {
        }

        protected abstract void Run(Symbol symbol);

        protected abstract void Run();

        public override void Run(object obj)
        {
            if (!Enabled)
                return;

            if (obj is TableItem item && item.CurrentSymbol != null)
                Run(item.CurrentSymbol);
            else
                Run();
        }

        internal static new IList<SettingItem> DefaultSettings => ActionBase.DefaultSettings;
    }
}
