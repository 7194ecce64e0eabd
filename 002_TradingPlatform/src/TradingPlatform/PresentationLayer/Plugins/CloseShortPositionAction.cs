/*
 * Alert action that closes sell-side positions by passing Side.Sell to
 * TradingOperationsProcessor.CloseAllPositionsBySide. It acts on the resolved symbol, or on all
 * symbols under the Default list type, and its default settings add the Side list type to the
 * symbol list defaults.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    class CloseShortPositionAction : ActionWithSymbolListParameter
    {
        protected override TableAlertActionCodes ActionCode
        { get { return TableAlertActionCodes.CloseShortPositionsAction; } }
        public CloseShortPositionAction(AlertBase alert) : base(alert) { }
        /// <summary>
        /// Reached only through Clone, so a cloned action keeps the list type and chosen symbol of
        /// the original.
        /// </summary>
        private CloseShortPositionAction(CloseShortPositionAction action, AlertBase alert) :
            base(action, alert) { }
        protected override void PerformWithSymbol(Symbol symbol)
        { TradingOperationsProcessor.CloseAllPositionsBySide(symbol, Side.Sell); }
        protected override void PerformWithoutSymbol()
        { TradingOperationsProcessor.CloseAllPositionsBySide(Side.Sell); }
        public override object Clone(AlertBase alert)
        { return new CloseShortPositionAction(this, alert); }
        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionWithSymbolListParameter.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.Side));
                return result;
            }
        }
    }
}
