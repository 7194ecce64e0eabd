/*
 * Colours and fills each ladder row with the profit or loss of one tracked position priced at that
 * row. The Account and Symbol setters record whether either side hedges and re-run the position
 * lookup. That lookup, and the PositionAdded handler, assign CurrentPosition, whose setter
 * refreshes openPrice, tickCost and its precision. Draw walks the model's items, asks
 * TryCalculatePnL for each row price and picks colours by whether the row lies between the market
 * price and openPrice. The six colour resources are reset from the theme and can be overridden
 * through Settings, and Dispose detaches the global position events subscribed in the constructor.
 */
namespace LadderColumns
{
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using TradingPlatform.PresentationLayer.Plugins.Model.Columns;

    /// <summary>
    /// Draws, for each ladder row, the profit or loss the matching open position would have if
    /// closed at that row's price. It draws only when neither the account nor the symbol uses
    /// hedging netting, so one tracked position is enough.
    /// </summary>
    internal class PositionPnLColumn : ScalperColumnBase
    {
        private bool isAccountHedging;

        private bool isSymbolHedging;

        /// <summary>
        /// Value of one tick at openPrice, used by the cryptocurrency PnL formula.
        /// </summary>
        private double tickCost;

        private int tickCostPrecision;

        /// <summary>
        /// 'In' styles apply to rows between the market price and openPrice and set both a font and
        /// a back colour; 'Out' styles apply elsewhere and only change the font.
        /// </summary>
        private ColorResource inProfitFontStyle;

        private ColorResource inProfitBackStyle;

        private ColorResource outProfitFontStyle;

        private ColorResource inLossFontStyle;

        private ColorResource inLossBackStyle;

        private ColorResource outLossFontStyle;

        private Account account;

        private Symbol symbol;

        private Position currentPosition;

        private readonly DOMDataModelBase domModel;

        /// <summary>
        /// Open price of CurrentPosition, or NaN after the setter receives null.
        /// </summary>
        private double openPrice;

        public override string ColumnId => Strings.PnLColumnId();

        /// <summary>
        /// True when neither the account nor the symbol is hedging; every drawing and position lookup
        /// is gated on this.
        /// </summary>
        internal bool IsOnePositionMode => !isAccountHedging && !isSymbolHedging;

        private ColorResource InProfitFontStyle
        {
            get
            {
                return inProfitFontStyle;
            }
            set
            {
                inProfitFontStyle = value;
            }
        }

        private ColorResource InProfitBackStyle
        {
            get
            {
                return inProfitBackStyle;
            }
            set
            {
                inProfitBackStyle = value;
            }
        }

        private ColorResource OutProfitFontStyle
        {
            get
            {
                return outProfitFontStyle;
            }
            set
            {
                outProfitFontStyle = value;
            }
        }

        private ColorResource InLossFontStyle
        {
            get
            {
                return inLossFontStyle;
            }
            set
            {
                inLossFontStyle = value;
            }
        }

        private ColorResource InLossBackStyle
        {
            get
            {
                return inLossBackStyle;
            }
            set
            {
                inLossBackStyle = value;
            }
        }

        private ColorResource OutLossFontStyle
        {
            get
            {
                return outLossFontStyle;
            }
            set
            {
                outLossFontStyle = value;
            }
        }

        internal Account Account
        {
            get
            {
                return account;
            }

            set
            {
                account = value;
                // A null account counts as non-hedging, so only the symbol can then block
                // one-position mode.
                isAccountHedging = ((value != null) ? value.NettingType == NettingType.Hedging : false);
                UpdateCurrentPosition();
            }
        }

        internal Symbol Symbol
        {
            get
            {
                return symbol;
            }

            set
            {
                symbol = value;
                isSymbolHedging = ((value != null) ? value.NettingType == NettingType.Hedging : false);
                UpdateCurrentPosition();
            }
        }

        internal Position CurrentPosition
        {
            get
            {
                return currentPosition;
            }

            set
            {
                currentPosition = value;
                // Every assignment refreshes the derived price data: openPrice and tick cost for a
                // position, and a NaN openPrice for null.
                UpdatePositionInfo();
            }
        }

        public PositionPnLColumn(ScalperGeneralSettings generalSettings, Level2ModelBase model, IModifierKeys modifierKeys)
            : base(generalSettings, model, modifierKeys)
        {
            domModel = base.Model as DOMDataModelBase;
            InProfitFontStyle = new ColorResource();
            InProfitBackStyle = new ColorResource();
            OutProfitFontStyle = new ColorResource();
            InLossFontStyle = new ColorResource();
            InLossBackStyle = new ColorResource();
            OutLossFontStyle = new ColorResource();
            AllowCustomizeForeColor = false;
            // These global events stay attached until Dispose; without the unsubscribe there, Core
            // would keep holding this column.
            Core.Instance.PositionAdded += OnPositionAdded;
            Core.Instance.PositionRemoved += OnPositionRemoved;
        }

        public override void Draw(Graphics gr)
        {
            if (!Visible)
            {
                return;
            }

            base.Draw(gr);
            // With hedging on, the base column still draws but no PnL text is added.
            if (!IsOnePositionMode)
            {
                return;
            }

            // Nothing is drawn until a matching position has been found.
            if (CurrentPosition == null)
            {
                return;
            }

            Font font = Font ?? base.GeneralSettings.MainTextFont;
            // One row-high rectangle whose Y is moved for each item; row i starts i times
            // Tick_HeightPixel below the area top.
            Rectangle rectangle = new Rectangle(base.Rectangle.X, 0, base.Rectangle.Width, base.Model.Tick_HeightPixel);
            // Reference price for the 'In' test: the bid for a buy position and the ask for a sell
            // position.
            double num = ((CurrentPosition.Side == Side.Buy) ? domModel.CurrentBid : domModel.CurrentAsk);
            for (int i = 0; i < base.Model.Items.Count; i++)
            {
                ScalperDataItemBase scalperDataItemBase = base.Model.Items[i];
                rectangle.Y = base.Rectangle.Y + i * base.Model.Tick_HeightPixel;
                // Rows are skipped when no PnL can be computed, for example for an unsupported
                // quoting type.
                if (!TryCalculatePnL(scalperDataItemBase.Price, out var pnl, out var text))
                {
                    continue;
                }

                // A row with PnL exactly zero keeps the column's default text brush and gets no
                // fill.
                Brush brush = TextBrush;
                Brush brush2 = null;
                // True when the row price lies between the reference price and openPrice, in
                // either order. Example: a buy opened at 100 with bid 105 marks rows 100 to 105;
                // with bid 95 it marks rows 95 to 100. A NaN openPrice makes every comparison
                // false.
                bool flag = (scalperDataItemBase.Price <= num && scalperDataItemBase.Price >= openPrice) || (scalperDataItemBase.Price >= num && scalperDataItemBase.Price <= openPrice);
                if (pnl > 0.0)
                {
                    if (flag)
                    {
                        brush = InProfitFontStyle.Brush;
                        brush2 = InProfitBackStyle.Brush;
                    }
                    else
                    {
                        brush = OutProfitFontStyle.Brush;
                    }
                }
                else if (pnl < 0.0)
                {
                    if (flag)
                    {
                        brush = InLossFontStyle.Brush;
                        brush2 = InLossBackStyle.Brush;
                    }
                    else
                    {
                        brush = OutLossFontStyle.Brush;
                    }
                }

                // Only 'In' rows have a back brush, so only they are filled behind the text.
                if (brush2 != null)
                {
                    gr.FillRectangle(brush2, rectangle);
                }

                gr.DrawString(text, font, brush, rectangle, contentFormat);
            }
        }

        public override System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                System.Collections.Generic.IList<SettingItem> settings = base.Settings;
                // All four colour items below are put in this one separator group.
                SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(string.Empty, 200);
                // The in-profit pair is stored as a PairColor of font colour (Color1) and back
                // colour (Color2); the setter reads it back in the same order.
                settings.Add(new SettingItemPairColor(Strings.InProfitColorsSettingName(), new PairColor(InProfitFontStyle.Color, InProfitBackStyle.Color, loc._(Strings.FontColorText(), null, Strings.PnLLocalizationGroup()), loc._(Strings.BackColorText(), null, Strings.PnLLocalizationGroup())), 30)
                {
                    Text = loc._(Strings.InProfitColorsText(), null, Strings.PnLLocalizationGroup()),
                    SeparatorGroup = separatorGroup
                });
                settings.Add(new SettingItemColor(Strings.OutProfitColorSettingName(), OutProfitFontStyle.Color, 35)
                {
                    Text = loc._(Strings.OutProfitColorText(), null, Strings.PnLLocalizationGroup()),
                    ColorText = loc._(Strings.FontColorText(), null, Strings.PnLLocalizationGroup()),
                    SeparatorGroup = separatorGroup
                });
                settings.Add(new SettingItemPairColor(Strings.InLossColorsSettingName(), new PairColor(InLossFontStyle.Color, InLossBackStyle.Color, loc._(Strings.FontColorText(), null, Strings.PnLLocalizationGroup()), loc._(Strings.BackColorText(), null, Strings.PnLLocalizationGroup())), 40)
                {
                    Text = loc._(Strings.InLossColorsText(), null, Strings.PnLLocalizationGroup()),
                    SeparatorGroup = separatorGroup
                });
                settings.Add(new SettingItemColor(Strings.OutLossColorSettingName(), OutLossFontStyle.Color, 45)
                {
                    Text = loc._(Strings.OutLossColorText(), null, Strings.PnLLocalizationGroup()),
                    ColorText = loc._(Strings.FontColorText(), null, Strings.PnLLocalizationGroup()),
                    SeparatorGroup = separatorGroup
                });
                return settings;
            }

            set
            {
                // Base settings are applied first. The colour items are then looked up by name,
                // and a missing or wrongly typed entry leaves the current colour as it is.
                base.Settings = value;
                System.Collections.Generic.Dictionary<string, SettingItem> holder = new SettingsHolder(value);
                SettingItem value2;
                if (holder.TryGetValue(Strings.InProfitColorsSettingName(), out value2))
                {
                    PairColor pairColor = value2.Value as PairColor;
                    if (pairColor != null)
                    {
                        InProfitFontStyle.Color = pairColor.Color1;
                        InProfitBackStyle.Color = pairColor.Color2;
                    }
                }

                if (holder.TryGetValue(Strings.OutProfitColorSettingName(), out value2) && value2.Value is Color color)
                {
                    OutProfitFontStyle.Color = color;
                }

                if (holder.TryGetValue(Strings.InLossColorsSettingName(), out value2))
                {
                    PairColor pairColor2 = value2.Value as PairColor;
                    if (pairColor2 != null)
                    {
                        InLossFontStyle.Color = pairColor2.Color1;
                        InLossBackStyle.Color = pairColor2.Color2;
                    }
                }

                if (holder.TryGetValue(Strings.OutLossColorSettingName(), out value2) && value2.Value is Color color2)
                {
                    OutLossFontStyle.Color = color2;
                }
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            // A theme change overwrites any colours applied through Settings.
            InProfitFontStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            // Back colours are the buy or sell colour at alpha 127, about half transparent over
            // the row.
            InProfitBackStyle.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.BuyColor);
            OutProfitFontStyle.Color = ThemeManager.Instance.CurrentTheme.BuyColor;
            InLossFontStyle.Color = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            InLossBackStyle.Color = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.SellColor);
            OutLossFontStyle.Color = ThemeManager.Instance.CurrentTheme.SellColor;
        }

        public override void Localize()
        {
            base.Localize();
            HeaderText = loc._(Strings.PnLColumnHeader(), null, Strings.PnLLocalizationGroup());
        }

        public override void Dispose()
        {
            Core.Instance.PositionAdded -= OnPositionAdded;
            Core.Instance.PositionRemoved -= OnPositionRemoved;
            base.Dispose();
        }

        private void OnPositionAdded(Position position)
        {
            if (!IsOnePositionMode)
            {
                return;
            }

            if (IsMatchingPosition(position))
            {
                // Each matching new position replaces the tracked one.
                CurrentPosition = position;
            }
        }

        private void OnPositionRemoved(Position position)
        {
            // Only removal of the tracked position triggers a new lookup; removing other positions
            // changes nothing.
            if (CurrentPosition == position)
            {
                UpdateCurrentPosition();
            }
        }

        /// <summary>
        /// Needs both account and symbol plus one-position mode. Otherwise the current position is left
        /// untouched.
        /// </summary>
        private void UpdateCurrentPosition()
        {
            if (Symbol == null || Account == null || !IsOnePositionMode)
            {
                return;
            }

            // The first matching position in Core's list wins; if none matches, the setter gets
            // null and openPrice becomes NaN.
            CurrentPosition = Core.Instance.Positions.FirstOrDefault((Position p) => IsMatchingPosition(p));
            if (CurrentPosition != null)
            {
                tickCost = Symbol.GetTickCost(openPrice);
                tickCostPrecision = CoreMath.GetValuePrecision((decimal)tickCost);
            }
        }

        private bool IsMatchingPosition(Position position)
        {
            if (Symbol == null || Account == null)
            {
                return false;
            }

            // A position matches when its connection and account id equal the column's account and
            // its symbol fits the model's symbol, not the Symbol property.
            return position.ConnectionId == Account.ConnectionId && position.Account.Id == Account.Id && SymbolExtensions.IsCorrectSymbolForTradingObject(base.Model.Symbol, position);
        }

        private void UpdatePositionInfo()
        {
            if (CurrentPosition != null)
            {
                openPrice = CurrentPosition.OpenPrice;
                // Symbol must be set here; the callers in this class assign a position only after
                // IsMatchingPosition has checked that Symbol is not null.
                tickCost = Symbol.GetTickCost(openPrice);
                tickCostPrecision = CoreMath.GetValuePrecision((decimal)tickCost);
            }
            else
            {
                openPrice = double.NaN;
            }
        }

        private bool TryCalculatePnL(double price, out double pnl, out string text)
        {
            pnl = 0.0;
            text = null;
            if (CurrentPosition == null)
            {
                return false;
            }

            // The formula depends on the symbol's quoting type; any other type yields no text, and
            // the row is skipped.
            switch (CurrentPosition.Symbol.QuotingType)
            {
                case SymbolQuotingType.Analogue:
                    {
                        // The rounding step is the custom tick size when one is active, else the
                        // symbol's tick size.
                        double num = (domModel.UseCustomTickSize ? domModel.CustomTickSize : base.Model.Symbol.TickSize);
                        // Price difference times quantity times lot size, with the sign flipped
                        // for sells. Example: a buy of 2 lots of size 1 opened at 100 gives 4 at
                        // row 102, and a sell gives -4.
                        pnl = (double)((CurrentPosition.Side == Side.Buy) ? 1 : (-1)) * (price - openPrice) * CurrentPosition.Quantity * CurrentPosition.Symbol.LotSize;
                        pnl = CurrentPosition.Symbol.RoundPriceToTickSize(pnl, num);
                        text = Symbol.QuotingCurrency.FormatPrice(pnl);
                        break;
                    }

                case SymbolQuotingType.Cryptocurrency:
                    {
                        decimal num2 = (decimal)price - (decimal)openPrice;
                        // Counts the ticks in the difference and multiplies them by quantity and
                        // tickCost, using the model symbol's own tick size. Example: open 100, row
                        // 102, tick size 0.5, tickCost 0.5 and quantity 2 give 2 × (2 × 0.5) / 0.5
                        // = 4 for a buy.
                        pnl = (double)((CurrentPosition.Side == Side.Buy) ? 1 : (-1)) * (double)(num2 * (decimal)(CurrentPosition.Quantity * tickCost) / (decimal)base.Model.Symbol.TickSize);
                        text = Symbol.QuotingCurrency.FormatPrice(pnl);
                        break;
                    }

                default:
                    return false;
            }

            return true;
        }
    }
}
