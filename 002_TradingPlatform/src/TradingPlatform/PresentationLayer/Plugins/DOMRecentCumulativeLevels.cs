/*
 * Defines two ladder columns that show, per price, the cumulative volume held in the model's
 * recent cumulative levels cache: one for the ask side and one for the bid side. Each derives from
 * 겱.겱겳 and reports its LevelType. Each looks a price up in
 * ScalperModel.RecentCumulativeLevelsCache and returns that side's Cumulative value, or 0 when the
 * price has no entry. OnThemeChanged sets ask levels to the theme's buy colour and bid levels to
 * its sell colour before calling the base.
 */
using System.Collections.Concurrent;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using ScalperInternals;

namespace TradingPlatform.PresentationLayer.Plugins
{
    namespace RecentCumulativeLevels
    {
        /// <summary>
        /// Ask-side column. It differs from the bid column only in id, header, level type, the
        /// snapshot side it reads and its back colour.
        /// </summary>
        sealed class DOMRecentCumulativeAskLevels : 겱.겱겳
        {
            protected override Brush TextBrush
            {
                get
                {
                    // Text uses levelTextColor, which OnThemeChanged sets from the theme's primary
                    // text colour.
                    return levelTextColor.Brush;
                }
            }

            public DOMRecentCumulativeAskLevels(ScalperGeneralSettings generalSettings, Level2ModelBase level2Model, bool decimalMultiplication, IModifierKeys modifierKeys) : base(generalSettings, level2Model, decimalMultiplication, modifierKeys)
            {
                // With fore colour customisation off, the text colour stays the one set in
                // OnThemeChanged.
                AllowCustomizeForeColor = false;
            }

            public override string ColumnId
            {
                get
                {
                    return j.ll.걹겜();
                }
            }

            public override void Localize()
            {
                base.Localize();
                HeaderText = loc._((string)j.ll.걹겪(), (string?)null, (string)j.ll.걹겯());
            }

            public override RecentCumulativeLevelType LevelType
            {
                get
                {
                    return RecentCumulativeLevelType.Ask;
                }
            }

            public override double GetCumulativeVolume(double price)
            {
                PersonalRecentCumulativeSnapshot v;

                // A price with no cached entry shows 0 instead of failing.
                if (ScalperModel.RecentCumulativeLevelsCache.TryGetLevel(price, out v))
                {
                    return v.Ask.Cumulative;
                }

                return 0d;
            }

            public override void OnThemeChanged()
            {
                // Ask levels take the buy colour; both colours are set before base.OnThemeChanged
                // so the base sees them.
                levelBackColor.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
                levelTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

                base.OnThemeChanged();
            }
        }

        sealed class DOMRecentCumulativeBidLevels : 겱.겱겳
        {
            protected override Brush TextBrush
            {
                get
                {
                    return levelTextColor.Brush;
                }
            }

            public DOMRecentCumulativeBidLevels(ScalperGeneralSettings generalSettings, Level2ModelBase level2Model, bool decimalMultiplication, IModifierKeys modifierKeys) : base(generalSettings, level2Model, decimalMultiplication, modifierKeys)
            {
                // As for asks, the text colour is not user-customisable.
                AllowCustomizeForeColor = false;
            }

            public override string ColumnId
            {
                get
                {
                    return j.ll.걹겐();
                }
            }

            public override void Localize()
            {
                base.Localize();
                HeaderText = loc._((string)j.ll.걹겙(), (string?)null, (string)j.ll.걹거());
            }

            public override RecentCumulativeLevelType LevelType
            {
                get
                {
                    return RecentCumulativeLevelType.Bid;
                }
            }

            public override double GetCumulativeVolume(double price)
            {
                PersonalRecentCumulativeSnapshot v;

                // Same lookup as the ask column, but it reads the Bid side of the snapshot and
                // yields 0 for uncached prices.
                if (ScalperModel.RecentCumulativeLevelsCache.TryGetLevel(price, out v))
                {
                    return v.Bid.Cumulative;
                }

                return 0d;
            }

            public override void OnThemeChanged()
            {
                // Bid levels take the sell colour, set before the base call like the ask column.
                levelBackColor.Color = ThemeManager.Instance.CurrentTheme.SellColor;
                levelTextColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

                base.OnThemeChanged();
            }
        }
    }
}
