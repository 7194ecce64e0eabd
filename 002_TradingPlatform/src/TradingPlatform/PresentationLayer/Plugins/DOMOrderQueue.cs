/*
 * Defines the DOM order columns and the colour schemes they expose as settings. OrderColorScheme
 * holds four colours for one kind of order. DOMOrderQueueColumn creates buy, sell and accent
 * schemes, and its IsSuitable accepts every trading object. DOMSideOrderQueueColumn creates only
 * the scheme for the side it is built with and accepts only objects of that side. In both columns,
 * the Settings getter appends two pair-colour items per scheme that exists. The setter reads those
 * items back by name into the schemes, then calls OnThemeChanged on each locked order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Plugins
{
    namespace DOMOrderQueue
    {
        /// <summary>
        /// Primary and secondary foreground and background colours for one order kind. The fields
        /// are mutable and are overwritten in place by the Settings setters and by OnThemeChanged.
        /// </summary>
        sealed class OrderColorScheme
        {
            internal Color BackColor;

            internal Color ForeColor;

            internal Color SecondaryBackColor;

            internal Color SecondaryForeColor;
        }

        /// <summary>
        /// Column whose IsSuitable accepts every trading object and which keeps buy, sell and
        /// accent colour schemes.
        /// </summary>
        sealed class DOMOrderQueueColumn : DOMOrderRendererBase
        {
            public override string ColumnId
            {
                get
                {
                    return j.ll.걹겴();
                }
            }

            public DOMOrderQueueColumn(ScalperGeneralSettings generallSettings, DOMDataModelBase dataModel, IGetOrderParameters orderParameters, DOMOrderDetailsManager orderDetailsManager, IModifierKeys modifierKeys, Action hideSelection) : base(generallSettings, dataModel, orderParameters, orderDetailsManager, modifierKeys, hideSelection)
            {
                // All three schemes are created here; the Settings setter writes into buyColors,
                // sellColors and accentColors without null checks.
                buyColors = new OrderColorScheme();
                sellColors = new OrderColorScheme();
                accentColors = new OrderColorScheme();
            }

            public override void Localize()
            {
                base.Localize();
                // Assigned after base.Localize(), so this is the header text left in place.
                HeaderText = loc._((string)j.ll.걹겷(), (string?)null, (string)j.ll.걹겄());
            }

            public override void OnThemeChanged()
            {
                // Only the accent scheme follows the theme. Primary pairs the accent back colour
                // with active text; secondary pairs the info colour with active text. Buy and sell
                // colours change only through Settings.
                accentColors.BackColor = ThemeManager.Instance.CurrentTheme.AccentColor;
                accentColors.ForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
                accentColors.SecondaryBackColor = ThemeManager.Instance.CurrentTheme.InfoColor;
                accentColors.SecondaryForeColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
                // Called last, so the base sees the accent colours already updated.
                base.OnThemeChanged();
            }

            protected override bool IsSuitable(ITradingObject tradingObject)
            {
                // Side is not checked: every trading object qualifies for this column.
                return true;
            }

            public override IList<SettingItem> Settings
            {
                get
                {
                    // Colour items are appended to the base list. All six share one separator
                    // group and a sort index of 200.
                    IList<SettingItem> settings = base.Settings;
                    SettingItemSeparatorGroup settingItemSeparatorGroup = new SettingItemSeparatorGroup(String.Empty, 100);

                    if (buyColors != null)
                    {
                        // PairColor gets the foreground first and the background second. The
                        // setter relies on that order when it maps Color1 to ForeColor and Color2
                        // to BackColor.
                        settings.Add(new SettingItemPairColor((string)j.ll.걹걱(), new PairColor(buyColors.ForeColor, buyColors.BackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걙(), (string?)null, (string)j.ll.걹겄())
                        });

                        // The secondary pair is stored under its own item name, which must match
                        // the name the setter looks up.
                        settings.Add(new SettingItemPairColor((string)j.ll.걹겘(), new PairColor(buyColors.SecondaryForeColor, buyColors.SecondaryBackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걟(), (string?)null, (string)j.ll.걹겄())
                        });
                    }

                    if (sellColors != null)
                    {
                        settings.Add(new SettingItemPairColor((string)j.ll.걹걘(), new PairColor(sellColors.ForeColor, sellColors.BackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹겞(), (string?)null, (string)j.ll.걹겄())
                        });

                        settings.Add(new SettingItemPairColor((string)j.ll.걹겡(), new PairColor(sellColors.SecondaryForeColor, sellColors.SecondaryBackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걸(), (string?)null, (string)j.ll.걹겄())
                        });
                    }

                    // Accent items are built the same way as the buy and sell ones, with their own
                    // names and texts.
                    if (accentColors != null)
                    {
                        settings.Add(new SettingItemPairColor((string)j.ll.걹걜(), new PairColor(accentColors.ForeColor, accentColors.BackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걊(), (string?)null, (string)j.ll.걹겄())
                        });

                        settings.Add(new SettingItemPairColor((string)j.ll.걹결(), new PairColor(accentColors.SecondaryForeColor, accentColors.SecondaryBackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겄()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겄())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹겔(), (string?)null, (string)j.ll.걹겄())
                        });
                    }

                    // For a hidden column, every item is marked hidden, base ones included.
                    if (Hidden)
                    {
                        foreach (var item in settings)
                        {
                            item.VisibilityMode = VisibilityMode.Hidden;
                        }
                    }

                    return settings;
                }

                set
                {
                    // Base settings are applied first. Each colour item is then found by the name
                    // the getter used, and a missing item or a non-PairColor value leaves that
                    // pair as it was.
                    base.Settings = value;

                    if (value.GetItemByName((string)j.ll.걹걱()) is SettingItemPairColor item0
                        && item0.Value is PairColor pairColorValue0)
                    {
                        buyColors.ForeColor = pairColorValue0.Color1;
                        buyColors.BackColor = pairColorValue0.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹겘()) is SettingItemPairColor item1
                        && item1.Value is PairColor pairColorValue1)
                    {
                        buyColors.SecondaryForeColor = pairColorValue1.Color1;
                        buyColors.SecondaryBackColor = pairColorValue1.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹걘()) is SettingItemPairColor item2
                        && item2.Value is PairColor pairColorValue2)
                    {
                        sellColors.ForeColor = pairColorValue2.Color1;
                        sellColors.BackColor = pairColorValue2.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹겡()) is SettingItemPairColor item3
                        && item3.Value is PairColor pairColorValue3)
                    {
                        sellColors.SecondaryForeColor = pairColorValue3.Color1;
                        sellColors.SecondaryBackColor = pairColorValue3.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹걜()) is SettingItemPairColor item4
                        && item4.Value is PairColor pairColorValue4)
                    {
                        accentColors.ForeColor = pairColorValue4.Color1;
                        accentColors.BackColor = pairColorValue4.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹결()) is SettingItemPairColor item5
                        && item5.Value is PairColor pairColorValue5)
                    {
                        accentColors.SecondaryForeColor = pairColorValue5.Color1;
                        accentColors.SecondaryBackColor = pairColorValue5.Color2;
                    }

                    // Each locked order gets OnThemeChanged after the colours change, so already
                    // locked orders are refreshed too.
                    foreach (var orderDetailItem in lockedOrders.Values)
                    {
                        orderDetailItem.OnThemeChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Column bound to one side; rendererType decides which colour scheme exists and which
        /// trading objects IsSuitable accepts.
        /// </summary>
        sealed class DOMSideOrderQueueColumn : DOMOrderRendererBase
        {
            private readonly Side rendererType;

            public override string ColumnId
            {
                get
                {
                    // The id ends with the side's enum name, so buy and sell columns get different
                    // ids.
                    return $"{j.ll.걹걏()}{RendererType}";
                }
            }

            public Side RendererType
            {
                get
                {
                    return rendererType;
                }
            }

            public DOMSideOrderQueueColumn(ScalperGeneralSettings generalSettings, DOMDataModelBase dataModel, Side rendererType, IGetOrderParameters orderParameters, DOMOrderDetailsManager orderDetailsManager, IModifierKeys modifierKeys, Action hideSelection) : base(generalSettings, dataModel, orderParameters, orderDetailsManager, modifierKeys, hideSelection)
            {
                this.rendererType = rendererType;
                // Only the matching scheme is created, so the getter's null checks skip the other
                // side's items. Any side other than Buy or Sell throws.
                switch (RendererType)
                {
                    case Side.Buy:
                        buyColors = new OrderColorScheme();
                        break;
                    case Side.Sell:
                        sellColors = new OrderColorScheme();
                        break;
                    default:
                        throw new Exception(j.ll.걹겆());
                }
            }

            public override void Localize()
            {
                base.Localize();
                // Header text is chosen by the column's side.
                HeaderText = RendererType == Side.Buy ? loc._((string)j.ll.걺걚(), (string?)null, (string)j.ll.걹겻()) : loc._((string)j.ll.걺걲(), (string?)null, (string)j.ll.걹겻());
            }

            protected override bool IsSuitable(ITradingObject tradingObject)
            {
                // Only objects on the column's own side qualify.
                return tradingObject.Side == RendererType;
            }

            public override IList<SettingItem> Settings
            {
                get
                {
                    IList<SettingItem> settings = base.Settings;
                    SettingItemSeparatorGroup settingItemSeparatorGroup = new SettingItemSeparatorGroup(String.Empty, 100);

                    // The buy and sell blocks pass the same display-text arguments; only their
                    // item names differ.
                    if (buyColors != null)
                    {
                        settings.Add(new SettingItemPairColor((string)j.ll.걹걱(), new PairColor(buyColors.ForeColor, buyColors.BackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겻()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겻())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걝(), (string?)null, (string)j.ll.걹겻())
                        });

                        settings.Add(new SettingItemPairColor((string)j.ll.걹겘(), new PairColor(buyColors.SecondaryForeColor, buyColors.SecondaryBackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겻()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겻())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걃(), (string?)null, (string)j.ll.걹겻())
                        });
                    }

                    if (sellColors != null)
                    {
                        settings.Add(new SettingItemPairColor((string)j.ll.걹걘(), new PairColor(sellColors.ForeColor, sellColors.BackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겻()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겻())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걝(), (string?)null, (string)j.ll.걹겻())
                        });

                        settings.Add(new SettingItemPairColor((string)j.ll.걹겡(), new PairColor(sellColors.SecondaryForeColor, sellColors.SecondaryBackColor, loc._((string)j.ll.걧(), (string?)null, (string)j.ll.걹겻()), loc._((string)j.ll.것(), (string?)null, (string)j.ll.걹겻())), 0)
                        {
                            SeparatorGroup = settingItemSeparatorGroup,
                            SortIndex = 200,
                            Text = loc._((string)j.ll.걹걃(), (string?)null, (string)j.ll.걹겻())
                        });
                    }

                    // As in the both-sides column, a hidden column marks every item hidden.
                    if (Hidden)
                    {
                        foreach (var item in settings)
                        {
                            item.VisibilityMode = VisibilityMode.Hidden;
                        }
                    }

                    return settings;
                }

                set
                {
                    // Same name-based mapping as DOMOrderQueueColumn, without the accent pairs.
                    base.Settings = value;

                    if (value.GetItemByName((string)j.ll.걹걱()) is SettingItemPairColor item0
                        && item0.Value is PairColor pairColorValue0)
                    {
                        buyColors.ForeColor = pairColorValue0.Color1;
                        buyColors.BackColor = pairColorValue0.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹겘()) is SettingItemPairColor item1
                        && item1.Value is PairColor pairColorValue1)
                    {
                        buyColors.SecondaryForeColor = pairColorValue1.Color1;
                        buyColors.SecondaryBackColor = pairColorValue1.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹걘()) is SettingItemPairColor item2
                        && item2.Value is PairColor pairColorValue2)
                    {
                        sellColors.ForeColor = pairColorValue2.Color1;
                        sellColors.BackColor = pairColorValue2.Color2;
                    }

                    if (value.GetItemByName((string)j.ll.걹겡()) is SettingItemPairColor item3
                        && item3.Value is PairColor pairColorValue3)
                    {
                        sellColors.SecondaryForeColor = pairColorValue3.Color1;
                        sellColors.SecondaryBackColor = pairColorValue3.Color2;
                    }

                    // Locked orders are refreshed after the colour update, as in the both-sides
                    // column.
                    foreach (var orderDetailItem in lockedOrders.Values)
                    {
                        orderDetailItem.OnThemeChanged();
                    }
                }
            }
        }
    }
}
