/*
 * Draws a horizontal strip of position facts (average or break-even price, quantities, P/L,
 * liquidation price) for one account and instrument inside a ladder view. The account and
 * instrument setters subscribe to their update events and, through the netting type, choose which
 * items are shown. All items share one data object that Recalculate refreshes, while Draw lays out
 * the visible items left to right and paints them. Right-clicking a P/L item opens a menu that
 * switches P/L between currency and ticks, and the Settings property reads and writes the
 * visibility flag and four shared color pairs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using Native = TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer
{
    public class PositionInfoRenderer : ICustomizable, ILocalizable, IDisposable
    {
        /// <summary>
        /// Area assigned by the owner before drawing. RecalculateRects splits its width among the
        /// visible items on every Draw, so a change takes effect on the next paint.
        /// </summary>
        public Rectangle ControlBounds;

        private Account account;

        public Account Account
        {
            get => account;
            set
            {
                // Unsubscribing before replacing the field keeps a previous account from calling
                // Account_Updated on this renderer after it has been swapped out.
                if (account != null)
                    account.Updated -= Account_Updated;

                account = value;

                if (account != null)
                {
                    account.Updated += Account_Updated;
                    // Item visibility is only re-evaluated for a non-null account, but overall
                    // visibility below is always recomputed, so clearing the account hides the
                    // strip.
                    UpdateItemsVisibility();
                }

                UpdateVisability();
            }
        }

        private Symbol instrument;

        public Symbol Instrument
        {
            get => instrument;
            set
            {
                if (instrument != null)
                    (instrument.GetTradingSymbol() ?? instrument).NewQuote -= PositionInfoRenderer_NewQuote;

                instrument = value;

                if (instrument != null)
                {
                    UpdateItemsVisibility();

                    (instrument.GetTradingSymbol() ?? instrument).NewQuote += PositionInfoRenderer_NewQuote;
                }

                UpdateVisability();
            }
        }

        private NettingType CurrentNettingType
        {
            get
            {
                // The instrument's netting type wins unless it is None. In that case the account's
                // type is used, and None is returned when neither is set.
                if (instrument != null && instrument.NettingType != NettingType.None)
                    return instrument.NettingType;

                return account?.NettingType ?? NettingType.None;
            }
        }

        private bool isVisible = true;
        public bool Visible
        {
            // The getter returns the computed visibility, not the value last assigned. The setter
            // only stores the user's preference, and UpdateVisability combines it with the
            // account, instrument and rule checks.
            get => isVisible;

            set
            {
                settingsVisible = value;

                UpdateVisability();
            }
        }

        /// <summary>
        /// User preference from the settings checkbox or the Visible setter. It is one input to
        /// isVisible.
        /// </summary>
        private bool settingsVisible = true;

        /// <summary>
        /// Raised only when the computed visibility actually flips, not on every setter call.
        /// </summary>
        public event Action VisabilityChanged;

        private readonly List<PositionInfoItem> _items;
        /// <summary>
        /// Single data object passed to every item, so one Recalculate call refreshes the values
        /// all items display.
        /// </summary>
        private readonly PositionInfoDataObject _dataObject;

        private SolidBrush brush;

        public PositionInfoRenderer()
        {
            _dataObject = new PositionInfoDataObject();

            // Each PositionInfoType appears exactly once. The lookups with First throughout the
            // class depend on that and would throw if a type were missing.
            _items = new List<PositionInfoItem>
            {
                new PositionInfoItem(PositionInfoTypeEnum.AverageOpenPrice, _dataObject, 0, true),
                new PositionInfoItem(PositionInfoTypeEnum.BreakEven, _dataObject, 1),
                new PositionInfoItem(PositionInfoTypeEnum.NetQTY, _dataObject, 2, true),
                new PositionInfoItem(PositionInfoTypeEnum.LongShortQty, _dataObject, 3),
                new PositionInfoItem(PositionInfoTypeEnum.LongQTY, _dataObject, 4),
                new PositionInfoItem(PositionInfoTypeEnum.ShortQTY, _dataObject, 5),
                new PositionInfoItem(PositionInfoTypeEnum.PLByCurrency, _dataObject, 6, true), //currency
                new PositionInfoItem(PositionInfoTypeEnum.PLByTicks, _dataObject, 7), //ticks
                new PositionInfoItem(PositionInfoTypeEnum.LiquidationPrice, _dataObject, 8)
            };

            // SortIndex sets the left-to-right order used by layout, drawing and hit testing. The
            // list is already in index order, so the sort only matters if the entries above are
            // reordered.
            _items.Sort((a, b) => a.SortIndex.CompareTo(b.SortIndex));

            // Creates the background brush so Draw has one before any theme change arrives.
            ThemeChanged(true);
        }

        public void Draw(Graphics gr)
        {
            if (!Visible)
                return;

            // Rects are rebuilt on every paint, so the layout tracks ControlBounds and any
            // visibility change made since the last draw.
            RecalculateRects();

            gr.FillRectangle(brush, ControlBounds);

            //draw all items
            foreach (var item in _items.Where(x => x.Visible).ToList())
            {
                item.Draw(gr);
            }
        }

        private void UpdateVisability()
        {
            // Shown only when both objects are set, share the same connection, the rules manager
            // reports Allowed for this account and instrument, and the user has not turned the
            // strip off.
            bool result = Account != null && Instrument != null && Account.ConnectionId == Instrument.ConnectionId &&
                Core.Instance.RulesManager.IsAllowed(j.ll.걂(), Account, Instrument).Status == TradingOperationStatus.Allowed && settingsVisible;

            // An early return skips the event when nothing changed, so listeners see only real
            // transitions.
            if (result == isVisible)
                return;

            isVisible = result;

            VisabilityChanged?.Invoke();
        }

        private void UpdateItemsVisibility()
        {
            // Hedging and Netting show average open price and a single net quantity. Any other
            // type, including None, shows break-even with separate long and short quantities. The
            // LongShortQty and P/L items are not changed here.
            if (CurrentNettingType == NettingType.Hedging || CurrentNettingType == NettingType.Netting)
            {
                ShowForHedgingNetting();
                ShowQtyNetting();
            }
            else
            {
                ShowPositionBreakEven();
                ShowQtyHedging();
            }

            var plItem = _items.FirstOrDefault(x => x.Type == PositionInfoTypeEnum.LiquidationPrice);

            if (plItem != null)
            {
                // The liquidation price appears only for Hedging and is hidden for every other
                // netting type.
                plItem.Visible = CurrentNettingType == NettingType.Hedging;
            }
        }

        private NativeContextMenu CreateContextMenu()
        {
            var menu = new NativeContextMenu();

            menu.Items = new List<NativeMenuItem>
            {
                new NativeMenuItem
                {
                    Text = loc._(j.ll.걺겓(), null, j.ll.걺겢()),
                    IsCheckable = true,
                    Checked = CurrentPnlDisplayType == PositionInfoTypeEnum.PLByCurrency,
                    Action = CurrencyMenuOption_Click,
                },
                new NativeMenuItem
                {
                    Text = loc._(j.ll.걼겻(), null, j.ll.걺겢()),
                    IsCheckable = true,
                    Checked = CurrentPnlDisplayType == PositionInfoTypeEnum.PLByTicks,
                    Action = TicksMenuOption_Click,
                },
            };
            return menu;
        }

        private void CurrencyMenuOption_Click(NativeMenuItem menuItem)
        {
            OnPnlDisplayChanged(true);
        }

        private void TicksMenuOption_Click(NativeMenuItem menuItem)
        {
            OnPnlDisplayChanged(false);
        }

        private PositionInfoTypeEnum CurrentPnlDisplayType
        {
            get
            {
                // Ticks are reported only when the ticks item is visible. Otherwise currency is
                // assumed, including the case where both are hidden.
                if (!_items.First(x => x.Type == PositionInfoTypeEnum.PLByTicks).Visible)
                    return PositionInfoTypeEnum.PLByCurrency;

                return PositionInfoTypeEnum.PLByTicks;
            }
        }

        private void OnPnlDisplayChanged(bool showPlInMoney)
        {
            PositionInfoItem plTicksItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByTicks);
            PositionInfoItem plCurrencyItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByCurrency);

            // The two P/L items are kept mutually exclusive, so exactly one shows after either
            // menu choice.
            plTicksItem.Visible = !showPlInMoney;
            plCurrencyItem.Visible = showPlInMoney;
        }

        public void ProcessMouseDown(Native.NativeMouseEventArgs e)
        {
            // Only the right button opens the menu. Other buttons are ignored here.
            if (e.Button != Native.NativeMouseButtons.Right)
                return;

            var plTickItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByTicks);
            var plCurItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByCurrency);

            // Hit testing uses the rects from the last RecalculateRects pass, so it matches what
            // was drawn in the previous paint.
            if (plTickItem.DrawingRect.Contains(e.Location) || plCurItem.DrawingRect.Contains(e.Location))
            {
                var contextMenu = CreateContextMenu();

                if (contextMenu == null)
                    return;

                // The menu is opened through an application command that carries the menu object
                // and its position as plugin parameters.
                Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
                {
                    Name = j.ll.걥(),
                    Parameters = new PluginParameters(j.ll.걉(), contextMenu)
                        .Add(j.ll.겵(), contextMenu.Position),
                });
            }
        }

        public PositionInfoTypeEnum ProcessMouseMove(Native.NativeMouseEventArgs e)
        {
            PositionInfoTypeEnum hovered = PositionInfoTypeEnum.None;

            // Every item's hover flag is rewritten, so only items under the pointer stay marked.
            // When several report a hit, the returned type is the last one in sort order, and None
            // is returned when no item is hit.
            foreach (var item in _items)
            {
                if (item.ProcessMouseMove(e))
                {
                    item.isHovered = true;
                    hovered = item.Type;
                }
                else
                {
                    item.isHovered = false;
                }
            }

            return hovered;
        }

        public void ProcessMouseLeave(EventArgs e)
        {
            // Clears hover on all items when the pointer leaves the control.
            foreach (var item in _items)
            {
                item.isHovered = false;
            }
        }

        private void RecalculateRects()
        {
            var visibleItems = _items.Where(x => x.Visible).ToList();

            // With no visible items nothing is laid out, which also avoids dividing by zero below.
            if (visibleItems.Count == 0)
                return;

            // One pixel separates adjacent items. For example, a width of 300 with 3 visible items
            // gives (300 - 2) / 3 = 99, placing items at X, X+100 and X+200. Integer division can
            // leave a few pixels unused on the right.
            int width = (ControlBounds.Width - (visibleItems.Count - 1)) / visibleItems.Count;
            // A 2-pixel margin top and bottom. For example, a height of 20 yields items 16 tall
            // starting at Y+2.
            int height = ControlBounds.Height - 4;

            int y = ControlBounds.Y + 2;
            int x = ControlBounds.X;

            foreach (var item in visibleItems)
            {
                item.DrawingRect = new Rectangle(x, y, width, height);
                x += width + 1;
            }
        }

        public void Recalculate()
        {
            // Skips the data refresh while hidden, so values are recomputed only for a strip that
            // can be seen.
            if (!Visible)
                return;

            _dataObject.Recalculate(Instrument, Account);
        }

        public void ThemeChanged(bool applyToTable)
        {
            // A new brush is created on each theme change from the theme's primary back color,
            // which is used to fill ControlBounds before items draw.
            brush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);

            foreach (var item in _items)
            {
                item.ThemeChanged(applyToTable);
            }
        }

        /// <summary>
        /// Used for netting types other than Hedging and Netting, where break-even replaces the
        /// average open price.
        /// </summary>
        private void ShowPositionBreakEven()
        {
            var avgPOpriceItem = _items.First(x => x.Type == PositionInfoTypeEnum.AverageOpenPrice);
            var breakEvenItem = _items.First(x => x.Type == PositionInfoTypeEnum.BreakEven);

            if (avgPOpriceItem != null)
                avgPOpriceItem.Visible = false;

            if (breakEvenItem != null)
                breakEvenItem.Visible = true;
        }

        /// <summary>
        /// Used for Hedging and Netting, where the average open price replaces break-even.
        /// </summary>
        private void ShowForHedgingNetting()
        {
            var breakEvenItem = _items.First(x => x.Type == PositionInfoTypeEnum.BreakEven);
            var avgPOpriceItem = _items.First(x => x.Type == PositionInfoTypeEnum.AverageOpenPrice);

            if (breakEvenItem != null)
                breakEvenItem.Visible = false;

            if (avgPOpriceItem != null)
                avgPOpriceItem.Visible = true;
        }

        private void ShowQtyNetting()
        {
            var netItem = _items.First(x => x.Type == PositionInfoTypeEnum.NetQTY);
            var longItem = _items.First(x => x.Type == PositionInfoTypeEnum.LongQTY);
            var shortItem = _items.First(x => x.Type == PositionInfoTypeEnum.ShortQTY);

            if (netItem != null) netItem.Visible = true;
            if (longItem != null) longItem.Visible = false;
            if (shortItem != null) shortItem.Visible = false;
        }

        private void ShowQtyHedging()
        {
            var netItem = _items.First(x => x.Type == PositionInfoTypeEnum.NetQTY);
            var longItem = _items.First(x => x.Type == PositionInfoTypeEnum.LongQTY);
            var shortItem = _items.First(x => x.Type == PositionInfoTypeEnum.ShortQTY);

            if (netItem != null) netItem.Visible = false;
            if (longItem != null) longItem.Visible = true;
            if (shortItem != null) shortItem.Visible = true;
        }

        /// <summary>
        /// Hides the ticks item and shows the currency item, the same result as choosing currency
        /// in the context menu.
        /// </summary>
        public void ChangeToPLByCurrency()
        {
            var plCurrencyItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByTicks);
            var plTicksItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByCurrency);

            if (plCurrencyItem != null)
                plCurrencyItem.Visible = false;

            if (plTicksItem != null)
                plTicksItem.Visible = true;
        }

        /// <summary>
        /// Hides the currency item and shows the ticks item, the same result as choosing ticks in
        /// the context menu.
        /// </summary>
        public void ChangeToPLByTicks()
        {
            var plCurrencyItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByCurrency);
            var plTicksItem = _items.First(x => x.Type == PositionInfoTypeEnum.PLByTicks);

            if (plCurrencyItem != null)
                plCurrencyItem.Visible = false;

            if (plTicksItem != null)
                plTicksItem.Visible = true;
        }

        private void ApplyColors(Dictionary<string, PairColor> colors)
        {
            // A null or empty map leaves all item colors unchanged.
            if (colors == null || colors.Count <= 0)
                return;

            bool buy, sell, profit, loss;
            // Only pairs present in the map are applied. A missing key leaves that color pair as
            // it was. For each pair, Color1 is the text color and Color2 the background.
            buy = colors.TryGetValue(j.ll.걺걽(), out PairColor buyColor);
            sell = colors.TryGetValue(j.ll.걺걍(), out PairColor sellColor);
            profit = colors.TryGetValue(j.ll.걺걆(), out PairColor profitColor);
            loss = colors.TryGetValue(j.ll.걺겉(), out PairColor lossColor);

            // The same colors are written to every item, which is why the Settings getter can read
            // the current colors from the first item alone.
            foreach (var item in _items)
            {
                if (buy)
                {
                    item.BuyTextColor = buyColor.Color1;
                    item.BuyBackgroundColor = buyColor.Color2;
                }

                if (sell)
                {
                    item.SellTextColor = sellColor.Color1;
                    item.SellBackgroundColor = sellColor.Color2;
                }

                if (profit)
                {
                    item.ProfitTextColor = profitColor.Color1;
                    item.ProfitBackgroundColor = profitColor.Color2;
                }

                if (loss)
                {
                    item.LossTextColor = lossColor.Color1;
                    item.LossBackgroundColor = lossColor.Color2;
                }
            }
        }

        public void Localize()
        {
            if (_items != null && _items.Count > 0)
            {
                foreach (PositionInfoItem item in _items)
                {
                    item.Localize();
                }
            }
        }

        public void Dispose()
        {
            // Detaches the quote handler using the same symbol resolution as the Instrument
            // setter. The account subscription is not touched here.
            if (instrument != null)
                (instrument.GetTradingSymbol() ?? instrument).NewQuote -= PositionInfoRenderer_NewQuote;
        }

        public IList<SettingItem> Settings
        {
            get
            {
                // All four color settings are linked to the visibility checkbox through this
                // relation.
                var showHide = new SettingItemRelationEnability(j.ll.걺겮(), true);

                var settings = new List<SettingItem>
                {
                    new SettingItemBoolean(j.ll.걺겮(), settingsVisible, 0)
                    {
                        Text = loc._(j.ll.걺걶(), null, j.ll.걺겢()),
                    }
                };

                // The first item stands in for all of them, since ApplyColors keeps the color
                // properties identical across items.
                var item = _items.FirstOrDefault();

                if (item != null)
                {
                    // Sort indices 10 through 40 place the color pairs after the boolean setting,
                    // which has index 0, in the order buy, sell, profit, loss.
                    settings.AddRange(new List<SettingItem>
                    {
                        new SettingItemPairColor(j.ll.걺걽(),
                            new PairColor(item.BuyTextColor, item.BuyBackgroundColor, loc._(j.ll.걧(), null, j.ll.걺겢()), loc._(j.ll.것(), null, j.ll.걺겢())))
                        {
                            Text = loc._(j.ll.걺걚(), null, j.ll.걺겢()),
                            SortIndex = 10,
                            Relation = showHide
                        },
                        new SettingItemPairColor(j.ll.걺걍(),
                            new PairColor(item.SellTextColor, item.SellBackgroundColor, loc._(j.ll.걧(), null, j.ll.걺겢()), loc._(j.ll.것(), null, j.ll.걺겢())))
                        {
                            Text = loc._(j.ll.걺걲(), null, j.ll.걺겢()),
                            SortIndex = 20,
                            Relation =  showHide
                        },
                        new SettingItemPairColor(j.ll.걺걆(),
                            new PairColor(item.ProfitTextColor, item.ProfitBackgroundColor, loc._(j.ll.걧(), null, j.ll.걺겢()), loc._(j.ll.것(), null, j.ll.걺겢())))
                        {
                            Text = loc._(j.ll.걺겝(), null, j.ll.걺겢()),
                            SortIndex = 30,
                            Relation = showHide,
                        },
                        new SettingItemPairColor(j.ll.걺겉(),
                            new PairColor(item.LossTextColor, item.LossBackgroundColor, loc._(j.ll.걧(), null, j.ll.걺겢()), loc._(j.ll.것(), null, j.ll.걺겢())))
                        {
                            Text = loc._(j.ll.걺걀(), null, j.ll.걺겢()),
                            SortIndex = 40,
                            Relation = showHide,
                        }
                    });

                    // Per-item settings are appended after the shared ones, so the returned list
                    // holds the boolean, four color pairs and every item's own entries.
                    foreach (var i in _items)
                    {
                        settings.AddRange(i.Settings);
                    }
                }

                return settings;
            }
            set
            {
                var pairColors = new Dictionary<string, PairColor>();

                var settingsHolder = new SettingsHolder(value);

                // Visibility is recomputed immediately so applying settings can show or hide the
                // strip and raise VisabilityChanged.
                if (settingsHolder.TryGetValue(j.ll.걺겮(), out SettingItem boolItem))//boolean
                {
                    settingsVisible = (bool)boolItem.Value;
                    UpdateVisability();
                }

                if (settingsHolder.TryGetValue(j.ll.걺걽(), out SettingItem item))//pair buy
                    pairColors.Add(j.ll.걺걽(), (PairColor)item.Value);

                if (settingsHolder.TryGetValue(j.ll.걺걍(), out item))//pair sell
                    pairColors.Add(j.ll.걺걍(), (PairColor)item.Value);

                if (settingsHolder.TryGetValue(j.ll.걺걆(), out item))//pair profit
                    pairColors.Add(j.ll.걺걆(), (PairColor)item.Value);

                if (settingsHolder.TryGetValue(j.ll.걺겉(), out item))//pair loss
                    pairColors.Add(j.ll.걺겉(), (PairColor)item.Value);

                // Each item receives the whole incoming list and picks out its own entries.
                foreach (var i in _items)
                {
                    i.Settings = value;
                }

                // Colors are applied after the items take their settings, so the shared pairs are
                // the last write to those color properties.
                ApplyColors(pairColors);
            }
        }

        /// <summary>
        /// Account updates can change the netting type used by CurrentNettingType, so the item set
        /// is re-chosen. Overall visibility is not recomputed here.
        /// </summary>
        private void Account_Updated(Account _)
        {
            if (account != null)
                UpdateItemsVisibility();
        }

        private void PositionInfoRenderer_NewQuote(Symbol symbol, Quote quote)
        {
        }
    }
}
