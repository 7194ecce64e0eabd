/*
 * Alert action that flattens through TradingOperationsProcessor.Flatten, passing the resolved
 * symbol when the list type selects one and calling the parameterless overload under the Default
 * list type.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    class FlattenAction : ActionWithSymbolListParameter
    {
        protected override TableAlertActionCodes ActionCode
        { get { return TableAlertActionCodes.Flatten; } }
        public FlattenAction(AlertBase alert) : base(alert) { }
        /// <summary>
        /// Only Clone calls this; the base copy constructor carries over the list type and the
        /// chosen symbol.
        /// </summary>
        private FlattenAction(FlattenAction action, AlertBase alert) :
            base(action, alert) { }
        protected override void PerformWithSymbol(Symbol symbol)
        { TradingOperationsProcessor.Flatten(symbol); }
        protected override void PerformWithoutSymbol()
        { TradingOperationsProcessor.Flatten(); }
        public override object Clone(AlertBase alert)
        { return new FlattenAction(this, alert); }
        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionWithSymbolListParameter.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.ListType, (int)SettingItemListType.Flatten));
                return result;
            }
        }
    }
}
