using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// A list to pick from: one button per item, filled from the connection; a click closes the list
    /// and hands the item to the callback its opener passed.
    /// </summary>
    internal abstract class LookupPlugin<T> : PagePlugin
    {
        public override Size DefaultSize => new Size(280, 420);

        protected abstract IEnumerable<T> Items { get; }

        protected abstract string NameOf(T item);

        protected abstract void Pick(PluginParameters args, T item);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            int index = 0;
            foreach (T item in this.Items.ToList())
                this.AddButton("item" + index++, this.NameOf(item), () =>
                {
                    this.Window.Close(PluginClosingContext.User);
                    this.Pick(args, item);
                });
        }
    }

    /// <summary>
    /// The symbol lookup (Plugin.SYMBOLS_LOOKUP): the connection's symbols; the one picked goes back as
    /// a list of one.
    /// </summary>
    internal sealed class SymbolsLookupPlugin : LookupPlugin<Symbol>
    {
        protected override IEnumerable<Symbol> Items => Core.Instance.Symbols;

        protected override string NameOf(Symbol item) => item.Name;

        protected override void Pick(PluginParameters args, Symbol item) => Find<Action<IList<Symbol>>>(args)?.Invoke(new List<Symbol> { item });
    }

    /// <summary>
    /// The account lookup (Plugin.ACCOUNTS_LOOKUP): the connection's accounts.
    /// </summary>
    internal sealed class AccountsLookupPlugin : LookupPlugin<Account>
    {
        protected override IEnumerable<Account> Items => Core.Instance.Accounts;

        protected override string NameOf(Account item) => item.Name;

        protected override void Pick(PluginParameters args, Account item) => Find<Action<Account>>(args)?.Invoke(item);
    }

    /// <summary>
    /// The list that IndicatorLookupViewController opens (PluginKeys.IndicatorLookupView): the
    /// indicators there are.
    /// </summary>
    internal sealed class IndicatorLookupPlugin : LookupPlugin<IndicatorInfo>
    {
        protected override IEnumerable<IndicatorInfo> Items => Core.Instance.Indicators.All;

        protected override string NameOf(IndicatorInfo item) => item.Name;

        protected override void Pick(PluginParameters args, IndicatorInfo item) => Find<Action<IndicatorInfo>>(args)?.Invoke(item);
    }

    /// <summary>
    /// The indicator lookup (Plugin.INDICATORS_LOOKUP): the platform's IndicatorLookupViewController
    /// on the page; the indicator picked from the list it opens goes to the callback the opener passed.
    /// </summary>
    internal sealed class IndicatorScreenPlugin : PagePlugin
    {
        private IndicatorLookupViewController lookup;

        public override Size DefaultSize => new Size(280, 200);

        public override void Populate(PluginParameters args = null)
        {
            base.Populate(args);
            var callback = Find<Action<IndicatorInfo>>(args);
            this.lookup = ShowLookup(this.Page, info =>
            {
                this.Window.Close(PluginClosingContext.User);
                callback?.Invoke(info);
            });
        }

        internal static IndicatorLookupViewController ShowLookup(IHtmlBindable page, Action<IndicatorInfo> picked)
        {
            var lookup = new IndicatorLookupViewController(page, "indicator_lookup");
            lookup.Initialize();
            lookup.Label = loc._("Indicator");
            lookup.Populate();
            lookup.ValueChanged += sender =>
            {
                if (lookup.SelectedScriptInfo != null)
                    picked(lookup.SelectedScriptInfo);
            };
            return lookup;
        }

        public override void Dispose()
        {
            this.lookup?.Dispose();
            base.Dispose();
        }
    }
}
