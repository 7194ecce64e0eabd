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

        protected virtual void Run(Symbol symbol)
        {
        }

        protected virtual void Run()
        {
        }

        /// <summary>
        /// The symbol the action runs for: the one of the row (TableItem) that fired the alert.
        /// </summary>
        protected virtual Symbol GetCurrentSymbol(object obj)
        {
            return (obj as TableItem)?.CurrentSymbol;
        }

        protected virtual void PerformWithCurrentSymbol(Symbol symbol)
        {
            if (symbol != null)
                Run(symbol);
            else
                Run();
        }

        public override void Run(object obj)
        {
            if (!Enabled)
                return;

            PerformWithCurrentSymbol(GetCurrentSymbol(obj));
        }

        internal static new IList<SettingItem> DefaultSettings => ActionBase.DefaultSettings;
    }
}
