/*
 * Builds a quote bar for one symbol, showing bid, ask, spread, change, open, high, low, previous
 * close, volume and turnover, and keeps it current. Initialize creates the renderer and its items.
 * Each value item pulls its text through a RequestValue delegate that reads the current Symbol at
 * refresh time. Setting Symbol moves the NewQuote and NewLast handlers to the new symbol, and each
 * event re-queries every item. Initialize must run before Symbol, Visible, Localize, Dispose or
 * OnThemeChanged are used, because those dereference the renderer without a null check.
 */
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;
using Color = System.Drawing.Color;

namespace TradingPlatform.PresentationLayer.Renderers.Level1Bar
{
    public class Level1BarManager : IThemeChanged
    {
        private const int MARGIN = 5;
        private readonly INativeWindow window;
        /// <summary>
        /// Created only in Initialize; null until then.
        /// </summary>
        private Level1ToolbarRenderer level1QuotesBar;
        private bool displayQuantityInLots;
        private bool abrreviateVolumes;
        /// <summary>
        /// While this is null, the volume and turnover cells stay blank.
        /// </summary>
        private IFormattedValueProvider formattedValueProvider;
        private Symbol symbol;

        /// <summary>
        /// Passed to FormatQuantity for the volume cell; a change shows on the next refresh, which
        /// is the next quote, last or Symbol assignment.
        /// </summary>
        public bool DisplayQuantityInLots
        {
            get => this.displayQuantityInLots;
            set => this.displayQuantityInLots = value;
        }
        public bool AbrreviateVolumes
        {
            get => this.abrreviateVolumes;
            set => this.abrreviateVolumes = value;
        }
        public IFormattedValueProvider FormattedValueProvider
        {
            get => this.formattedValueProvider;
            set => this.formattedValueProvider = value;
        }

        private bool visible = true;

        /// <summary>
        /// The setter writes both the field and the renderer, so it needs Initialize to have run
        /// first.
        /// </summary>
        public bool Visible
        {
            get => this.visible;
            set => this.visible = this.level1QuotesBar.Visible = value;
        }

        public Symbol Symbol
        {
            get => this.symbol;
            // The old symbol is unsubscribed before the field is replaced, so only one symbol
            // drives the bar. Assigning the same symbol again removes and re-adds the handlers,
            // leaving exactly one of each. Assigning null still refreshes, so every cell blanks at
            // once instead of keeping the last symbol's values.
            set
            {
                if (this.symbol != null)
                {
                    this.symbol.NewQuote -= this.OnNewQuote;
                    this.symbol.NewLast -= this.OnNewLast;
                }

                this.symbol = value;

                if (this.symbol != null)
                {
                    this.symbol.NewQuote += this.OnNewQuote;
                    this.symbol.NewLast += this.OnNewLast;
                }

                this.RefreshItems();
            }
        }

        /// <summary>
        /// Only stores the window; no rendering control exists until Initialize.
        /// </summary>
        public Level1BarManager(INativeWindow window)
        {
            this.window = window;
        }

        /// <summary>
        /// Items are drawn in the order they are added. There are ten value items with a separator
        /// between each adjacent pair, nine in all, and none after Turnover.
        /// </summary>
        public void Initialize()
        {
            this.level1QuotesBar = new Level1ToolbarRenderer(window.CreateRenderingControl("TradingPlatform.TableBar.Level1"))
            {
                Padding = new NativeThickness(10, 5, 10, 11),
                AllowScrolling = true
            };

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Bid"),
                RequestValue = () => this.GetBid(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Ask"),
                RequestValue = () => this.GetBidAsk(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Spread"),
                RequestValue = () => this.GetSpread(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            // Change uses the percent item so its text is coloured by sign.
            this.level1QuotesBar.AddItem(new PercentRendererItem()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Change"),
                RequestValue = () => this.GetChange(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            { HeaderText = loc.key("TradingPlatform.TableBar.Level1.Open"),
                RequestValue = () => GetOpen(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.High"),
                RequestValue = () => this.GetHigh(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Low"),
                RequestValue = () => this.GetLow(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.PrevClose"),
                RequestValue = () => this.GetPrevClose(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Volume"),
                RequestValue = () => this.GetVolume(),
                Padding = 5
            });

            this.level1QuotesBar.AddItem(CreateSeparator());

            this.level1QuotesBar.AddItem(new ToolbarRendererLevel1Item()
            {
                HeaderText = loc.key("TradingPlatform.TableBar.Level1.Turnover"),
                RequestValue = () => this.GetTurnover(),
                Padding = 5
            });
        }

        /// <summary>
        /// The handlers are detached before the renderer is disposed, so a quote arriving
        /// afterwards does not reach a disposed renderer.
        /// </summary>
        public void Dispose()
        {
            if (this.symbol != null)
            {
                this.symbol.NewQuote -= this.OnNewQuote;
                this.symbol.NewLast -= this.OnNewLast;
            }

            this.level1QuotesBar.Dispose();
        }

        /// <summary>
        /// Before Initialize this does nothing; by default the bar spans one column and is 45 high.
        /// </summary>
        public void OnLayoutUpdated(NativeThickness NonClientMargin, int columnSpan = 1, double height = 45)
        {
            if (this.level1QuotesBar != null)
            {
                this.level1QuotesBar.Layout.VerticalAlignment = NativeVerticalAlignment.Top;
                this.level1QuotesBar.Layout.Margin = NonClientMargin;
                this.level1QuotesBar.Layout.ColumnSpan = columnSpan;
                this.level1QuotesBar.Layout.Height = height;
            }
        }

        /// <summary>
        /// Only value items are localized; separators carry no header text.
        /// </summary>
        public void Localize()
        {
            this.level1QuotesBar.Items.Where(i => i is ToolbarRendererLevel1Item).Cast<ToolbarRendererLevel1Item>().ToList().ForEach(x => x.Localize());
        }

        private void RefreshItems()
        {
            this.level1QuotesBar.RefreshItems();
        }

        /// <summary>
        /// The brush takes the theme colour at creation time, so OnThemeChanged must replace it
        /// later.
        /// </summary>
        public static ToolBarRendererSeparatorItem CreateSeparator()
        {
            return new ToolBarRendererSeparatorItem()
            {
                StartCoord = 5,
                Size = 30,
                SeparatorBrush = new System.Drawing.SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor),
                Padding = 5
            };
        }

        /// <summary>
        /// The Last argument is ignored because each getter reads the Symbol directly; the event
        /// only triggers a re-pull of all items.
        /// </summary>
        private void OnNewLast(Symbol symbol, Last last)
        {
            this.RefreshItems();
        }

        /// <summary>
        /// As with OnNewLast, the Quote argument only serves as a signal to refresh.
        /// </summary>
        private void OnNewQuote(Symbol symbol, Quote quote)
        {
            this.RefreshItems();
        }

        /// <summary>
        /// The renderer forwards the theme change to its items, but separators keep the brush
        /// captured in CreateSeparator, so the loop rebuilds them from the new theme.
        /// </summary>
        public void OnThemeChanged()
        {
            this.level1QuotesBar?.OnThemeChanged();

            foreach (ToolBarRendererBaseItem item in this.level1QuotesBar.Items)
            {
                if (item is ToolBarRendererSeparatorItem separatorItem)
                    separatorItem.SeparatorBrush = new System.Drawing.SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBorderColor);
            }
        }

        /// <summary>
        /// No symbol, or a bid for which IsNanOrDefault is true, yields an empty cell rather than a
        /// formatted 0 or NaN. The other price getters follow the same pattern.
        /// </summary>
        private string GetBid()
        {
            if (this.Symbol == null || this.Symbol.Bid.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.Bid);
        }

        /// <summary>
        /// Returns the ask price, despite the name.
        /// </summary>
        private string GetBidAsk()
        {
            if (this.Symbol == null || this.Symbol.Ask.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.Ask);
        }

        private string GetSpread()
        {
            if (this.Symbol == null || this.Symbol.Spread.IsNanOrDefault())
                return string.Empty;

            // The spread is formatted with Format and followed by a localized "Points" suffix,
            // unlike the prices, which go through FormatPrice.
            return this.Symbol.Spread.Format() + " " + loc._("Points", null, "Tick Option value");
        }

        private string GetChange()
        {
            if (this.Symbol == null || this.Symbol.ChangePercentage.IsNanOrDefault())
                return string.Empty;

            // Two decimals. A negative result starts with "-", and that sign makes the percent
            // item use the sell colour.
            return this.Symbol.ChangePercentage.Format(2);
        }

        private string GetOpen()
        {
            if (this.Symbol == null || this.Symbol.Open.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.Open);
        }

        private string GetHigh()
        {
            if (this.Symbol == null || this.Symbol.High.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.High);
        }

        private string GetLow()
        {
            if (this.Symbol == null || this.Symbol.Low.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.Low);
        }

        private string GetPrevClose()
        {
            if (this.Symbol == null || this.Symbol.PrevClose.IsNanOrDefault())
                return string.Empty;

            return this.Symbol.FormatPrice(this.Symbol.PrevClose);
        }

        private string GetVolume()
        {
            // Volume needs the provider as well as a symbol. The lots flag lets FormatQuantity
            // render it in lots or in raw quantity.
            if (this.FormattedValueProvider == null || this.Symbol == null || this.Symbol.Volume.IsNanOrDefault())
                return string.Empty;

            return this.FormattedValueProvider.FormatQuantity(this.Symbol.Volume, this.Symbol, this.DisplayQuantityInLots);
        }

        private string GetTurnover()
        {
            // Turnover shows QuoteAssetVolume through FormatValue, so the lots flag does not
            // affect it.
            if (this.FormattedValueProvider == null || this.Symbol == null || this.Symbol.QuoteAssetVolume.IsNanOrDefault())
                return string.Empty;

            return this.FormattedValueProvider.FormatValue(this.Symbol.QuoteAssetVolume);
        }
    }
}
