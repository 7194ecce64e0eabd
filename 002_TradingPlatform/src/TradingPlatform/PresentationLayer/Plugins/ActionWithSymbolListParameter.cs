/*
 * Base for table alert actions that work either on one symbol or on everything at once, chosen by
 * a stored list type. GetCurrentSymbol returns a fixed chosen symbol when the type is ThisSymbol.
 * PerformWithCurrentSymbol sends the Default type to PerformWithoutSymbol and every other type to
 * PerformWithSymbol, and derived actions override both. The list type and symbol are saved and
 * restored through Settings, and the copy constructor carries them over when an action is cloned.
 */
using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.PresentationLayer.Plugins
{
    abstract class ActionWithSymbolListParameter : TradingTableAlertAction
    {
        public const string SettingFilterType = "FilterType";
        public const string SettingSelectedSymbol = "SelectedSymbol";

        private Symbol selectedSymbol;
        /// <summary>
        /// Starts at the enum's zero value until settings are applied; DefaultSettings also writes
        /// 0 for the filter type.
        /// </summary>
        private SettingItemListType listType;

        protected ActionWithSymbolListParameter(AlertBase alert) : base(alert) { }

        protected ActionWithSymbolListParameter(ActionWithSymbolListParameter parameter, AlertBase alert) : base(parameter, alert)
        {
            this.selectedSymbol = parameter.selectedSymbol;
            this.listType = parameter.listType;
        }

        protected override Symbol GetCurrentSymbol(object obj)
        {
            // With ThisSymbol the firing object is ignored and the symbol picked in settings is
            // used, even if that symbol is null.
            if (this.listType == SettingItemListType.ThisSymbol)
                return this.selectedSymbol;
            return base.GetCurrentSymbol(obj);
        }
        protected override void PerformWithCurrentSymbol(Symbol symbol)
        {
            if (this.listType == SettingItemListType.Default)
            {
                this.PerformWithoutSymbol();
                return;
            }
            this.PerformWithSymbol(symbol);
        }
        protected virtual void PerformWithSymbol(Symbol symbol)
        {
        }
        protected virtual void PerformWithoutSymbol()
        {
        }

        [System.ComponentModel.Browsable(false)]
        public override IList<SettingItem> Settings
        {
            get
            {
                var result = base.Settings;
                result.Add(new SettingItemInteger (Strings.FilterType, (int)this.listType));
                result.Add(new SettingItemSymbol(Strings.Symbol, this.selectedSymbol));
                return result;
            }

            set
            {
                base.Settings = value;

                // Each item is applied only when it is present with the expected type, so a
                // partial settings list leaves the other value unchanged.
                if (value.GetItemByName(Strings.FilterType) is SettingItemInteger typeItem)
                {
                    this.listType = (SettingItemListType)typeItem.Value;
                }
                if (value.GetItemByName(Strings.Symbol) is SettingItemSymbol symbolItem)
                {
                    this.selectedSymbol = (Symbol)symbolItem.Value;
                }
            }
        }

        public new static IList<SettingItem> DefaultSettings
        {
            get
            {
                IList<SettingItem> result = ActionBase.DefaultSettings;
                result.Add(new SettingItemInteger(Strings.FilterType, 0));
                result.Add(new SettingItemSymbol(Strings.Symbol, null));
                return result;
            }
        }
    }
}
