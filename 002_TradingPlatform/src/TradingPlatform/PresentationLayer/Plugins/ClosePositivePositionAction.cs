/*
 * Alert action that closes positive positions, either only for the resolved symbol or across all
 * symbols when the list type is Default. It does this by routing the base class's two hooks to the
 * matching TradingOperationsProcessor overloads, and its default settings extend the symbol list
 * defaults with the ClosePositivePositions list type.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    class ClosePositivePositionAction : ActionWithSymbolListParameter
    {
        protected override TableAlertActionCodes ActionCode
        { get { return TableAlertActionCodes.ClosePositivePositionsAction; } }
        public ClosePositivePositionAction(AlertBase alert) : base(alert) { }
        /// <summary>
        /// Private copy constructor used only by Clone; the base copies the list type and the
        /// chosen symbol.
        /// </summary>
        private ClosePositivePositionAction(ClosePositivePositionAction action, AlertBase alert) :
            base(action, alert) { }
        protected override void PerformWithSymbol(Symbol symbol)
        { TradingOperationsProcessor.CloseAllPositivePositions(symbol); }
        protected override void PerformWithoutSymbol()
        { TradingOperationsProcessor.CloseAllPositivePositions(); }
        public override object Clone(AlertBase alert)
        { return new ClosePositivePositionAction(this, alert); }
        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionWithSymbolListParameter.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.ClosePositivePositions));
                return result;
            }
        }
    }
}
