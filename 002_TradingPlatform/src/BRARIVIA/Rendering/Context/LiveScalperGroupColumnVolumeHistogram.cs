/*
 * Draws one column of a scalper price ladder: for each price row it prints the resting size and a
 * bar or shaded cell scaled against the largest bid or ask size. It can highlight rows whose size
 * reaches a filter value, and in Hybrid presentation it splits the bar into per-order segments.
 * DataType picks whether the column serves the combined book, only asks or only bids, and that
 * choice drives the header, the total, the settings offered and the order side chosen on click.
 * Mouse moves record the hovered price, which Draw uses to frame that row with a pen coloured by
 * the side a click would take. When mouse trading is allowed, a left click sends an order at that
 * price through the order-parameters provider, and a right click passes the price to so.Close. The
 * Settings getter and setter round-trip every display option by item name, and OnThemeChanged
 * creates the pens and theme colours that drawing relies on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;
using SettingItemExtensions = TradingPlatform.BusinessLayer.SettingItemExtensions;

namespace BRARIVIA.Rendering.Context;

/// <summary>
/// Represents a scalper group column that shows non-zero prices and associated volume histogram.
/// </summary>
internal class LiveScalperGroupColumnVolumeHistogram : ScalperGroupColumnNonzeroPricesWithVolumeHistogram, ILiveScalperGroupColumn
{
    public override string ColumnId => nameof(LiveScalperGroupColumnVolumeHistogram);

    /// <summary>
    /// Displayed data type at column.
    /// </summary>
    internal ScalperGroupColumnDataType DataType { get; set; }

    #region Histogram

    /// <summary>
    /// The Settings setter casts the selected int straight back to this enum, so these numbers must
    /// match the selector items built in the Settings getter; NoDrawing is 0.
    /// </summary>
    internal enum HistogramType { NoDrawing, StrongFilling = 2, SoftFilling = 1 }

    /// <summary>
    /// Chooses how each bar is coloured in Draw (FastView, Detailed or Hybrid); in the Settings
    /// setter it also decides whether the model is asked for MBO items.
    /// </summary>
    private ScalperGroupColumnVolumeHistogram.HistogramPresentation HistogramPresentation;

    /// <summary>
    /// Chooses the bar geometry: StrongFilling scales the width by size, SoftFilling keeps the
    /// whole area, and NoDrawing draws no bar unless the row is filtered.
    /// </summary>
    private HistogramType HistogramRenderType;

    /// <summary>
    /// Read only for StrongFilling, to anchor the scaled bar to the left or right edge of its area.
    /// </summary>
    internal ScalperGroupColumnHistogram.HistogramAligment HistogramAlignment { get; set; }


    /// <summary>
    /// Colour of the bar for rows that reach FilterValue; the setter rebuilds the brush so Draw
    /// always fills with the current colour.
    /// </summary>
    internal Color FilterHistogramBackColor
    {
        get => _filterHistogramBackColor;
        private set
        {
            _filterHistogramBackColor = value;
            _filterHistogramBackBrush = new SolidBrush(value);
        }
    }

    /// <summary>
    /// Text colour for filtered rows, kept in step with _filterTextBrush in the same way.
    /// </summary>
    internal Color FilterTextColor
    {
        get => _filterTextColor;
        private set
        {
            _filterTextColor = value;
            _filterTextBrush = new SolidBrush(value);
        }
    }

    /// <summary>
    /// When UseFilter is true, rows whose size is at or above FilterValue use the filter colours;
    /// UseFilter comes from the FilterColor check box.
    /// </summary>
    internal bool UseFilter { get; private set; }
    internal double FilterValue { get; private set; }

    /// <summary>
    /// Minimum order size for a Hybrid MBO segment to be filled and labelled; the test is strict,
    /// so a segment equal to this value is skipped.
    /// </summary>
    internal double MBOFilter { get; private set; }
    /// <summary>
    /// When true, each drawn MBO segment is filled one pixel narrower, leaving a gap line between
    /// neighbours.
    /// </summary>
    internal bool MBODrawBorders { get; private set; }


    private Color _filterHistogramBackColor = Color.Empty;
    /// <summary>
    /// Stays null until FilterHistogramBackColor is assigned, which OnThemeChanged or the Settings
    /// setter does.
    /// </summary>
    private SolidBrush _filterHistogramBackBrush;

    private Color _filterTextColor = Color.Empty;
    private SolidBrush _filterTextBrush;
    #endregion

    /// <summary>
    /// Ladder model that supplies size extremes, totals, pixel-to-price conversion and trading
    /// state; the same object is also handed to the base constructor.
    /// </summary>
    private readonly DOMDataModelBase scalper;
    /// <summary>
    /// Supplies the current order parameters and sends the order on a left click.
    /// </summary>
    private readonly IGetOrderParameters getPlaceOrderParameters;
    /// <summary>
    /// Read for the current order type, whose stop or non-stop behaviour decides both the hover pen
    /// and the side and price field set on click.
    /// </summary>
    private readonly PlaceOrderModel placeOrderModel;
    private readonly IActionsManager so;

    /// <summary>
    /// Bid rows use the Buy volume and Bid text resources, and Ask rows use the Sell volume and Ask
    /// text resources; all four are created once and recoloured by OnThemeChanged and the Settings
    /// setter.
    /// </summary>
    private readonly ColorResource BuyVolumeColorResource;
    private readonly ColorResource BidRectangleColorResource;
    private readonly ColorResource SellVolumeColorResource;
    private readonly ColorResource AskRectangleColorResource;

    #region Backs: non price dependent

    /// <summary>
    /// Optional fill behind the bid rows; an empty colour sets the brush to null, which makes Draw
    /// skip that fill.
    /// </summary>
    private Color _bidsBackColor = Color.Empty;
    protected Brush BidsBackBrush;

    public Color BidsBackColor
    {
        get => _bidsBackColor;
        protected set
        {
            _bidsBackColor = value;

            if (value.IsEmpty)
            {
                BidsBackBrush = null;
                return;
            }

            BidsBackBrush = new SolidBrush(_bidsBackColor);
        }
    }

    /// <summary>
    /// Same as the bids back colour, for the region from the column top down to the spread.
    /// </summary>
    private Color _asksBackColor = Color.Empty;
    protected Brush AsksBackBrush;

    public Color AsksBackColor
    {
        get => _asksBackColor;
        protected set
        {
            _asksBackColor = value;

            if (value.IsEmpty)
            {
                AsksBackBrush = null;
                return;
            }

            AsksBackBrush = new SolidBrush(_asksBackColor);
        }
    }
    #endregion

    #region Mouse
    /// <summary>
    /// Off for synthetic symbols, while the model locks mouse trading, or when the platform does
    /// not report UserMouseTrading as Allowed for the ladder's account and symbol. Any exception is
    /// logged and counts as off, so drawing and clicks still go on.
    /// </summary>
    public bool IsMouseTraidingOn 
    {
        get 
        {
            try
            {
                if (IsSyntheticSymbol)
                    return false;

                return !scalper.IsMouseTradingLocked && TradingOperations.IsAllowed(TradingOperation.UserMouseTrading, new TradingOperationParameters() { Account = LadderModel.Account, Symbol = LadderModel.Symbol }).Status == TradingOperationStatus.Allowed; 
            }
            catch (Exception ex)
            {
                Core.Instance.Loggers.Log(ex);
                return false; 
            }
        }  
    }

    /// <summary>
    /// False when there is no ladder model or symbol, so missing state never counts as synthetic.
    /// </summary>
    bool IsSyntheticSymbol => (LadderModel != null && LadderModel.Symbol != null && LadderModel.Symbol.SymbolType == SymbolType.Synthetic);

    /// <summary>
    /// Price under the cursor, or NaN when the cursor is outside the column; Draw compares it with
    /// each row's price to place the order frame.
    /// </summary>
    private double _mouseOnprice;

    public double MouseOnPrice
    {
        get => _mouseOnprice;
        private set
        {
            _mouseOnprice = value;
        }
    }
    #endregion

    /// <summary>
    /// Both pens are created in OnThemeChanged: _askPen uses the theme BuyColor and _bitPen the
    /// SellColor, so the hover frame shows the side a click would trade.
    /// </summary>
    private Pen _askPen;
    private Pen _bitPen;

    /// <summary>
    /// Set by a right click so the matching mouse-up is reported as handled, then cleared.
    /// </summary>
    private bool clickedX;
    private readonly INativeWindow wnd;
    /// <summary>
    /// Centred, single-line format with ellipsis, used only for the MBO segment labels.
    /// </summary>
    private readonly StringFormat stringFormat;

    /// <summary>
    /// Picks the pen with the same price rules ProcessMouseDown uses to pick a side, so the frame
    /// previews the order a click would send.
    /// </summary>
    public Pen NewOrderRectanglePen
    {
        get
        {
            switch (DataType)
            {
                case ScalperGroupColumnDataType.Combined:

                    // Example with bid 10.00, ask 10.02 and a limit order: hovering 9.99 gives the
                    // buy-coloured pen, hovering 10.03 the sell-coloured one; a stop order swaps
                    // them.
                    double p = MouseOnPrice;
                    OrderType ot = placeOrderModel.OrderType;

                    // A price strictly between bid and ask gets the buy pen, although a click
                    // there is refused with an error.
                    if (p > LadderModel.Symbol.Bid && p < LadderModel.Symbol.Ask)
                        return _askPen;
                    else if (p <= LadderModel.Symbol.Bid)
                    {
                        if (ot == null || ot.Behavior != OrderTypeBehavior.Stop)
                            return _askPen;
                        else
                            return _bitPen;
                    }
                    else if (p >= LadderModel.Symbol.Ask)
                    {
                        if (ot == null || ot.Behavior != OrderTypeBehavior.Stop)
                            return _bitPen;
                        else
                            return _askPen;
                    }
                    else
                        return _askPen;
                // OnlyBid always frames in the sell colour and OnlyAsk in the buy colour, matching
                // the fixed sides set on click.
                case ScalperGroupColumnDataType.OnlyBid:
                    return _bitPen;
                case ScalperGroupColumnDataType.OnlyAsk:
                default:
                    return _askPen;
            }
        }
    }

    /// <summary>
    /// Prefers the symbol's reported totals and falls back to the model's totals when the needed
    /// one is NaN. Combined with 120 buy and 80 sell gives 200, and if either is NaN it uses
    /// BidsTotal + AsksTotal. OnlyAsk reads the buy total with BidsTotal as fallback, OnlyBid reads
    /// the sell total with AsksTotal as fallback, and any other type gives NaN.
    /// </summary>
    public override double TotalValue 
    {
        get
        {
            switch (DataType)
            {
                case ScalperGroupColumnDataType.Combined:
                    if (!double.IsNaN(LadderModel.Symbol.TotalBuyQuantity) && !double.IsNaN(LadderModel.Symbol.TotalSellQuantity))
                        return LadderModel.Symbol.TotalBuyQuantity + LadderModel.Symbol.TotalSellQuantity;
                    else
                        return scalper.BidsTotal + scalper.AsksTotal;
                case ScalperGroupColumnDataType.OnlyAsk:
                    if (!double.IsNaN(LadderModel.Symbol.TotalBuyQuantity))
                        return LadderModel.Symbol.TotalBuyQuantity;
                    else
                        return scalper.BidsTotal;
                case ScalperGroupColumnDataType.OnlyBid:
                    if (!double.IsNaN(LadderModel.Symbol.TotalSellQuantity))
                        return LadderModel.Symbol.TotalSellQuantity;
                    else
                        return scalper.AsksTotal;
                default:
                    return double.NaN;
            }
        }
    }

    /// <summary>
    /// Formats TotalValue with the same quantity formatting as the rows, honouring the lots display
    /// option.
    /// </summary>
    public override string TotalText => FormattedValueProvider.FormatQuantity(TotalValue, LadderModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);

    /// <summary>
    /// Sets the defaults used until Settings is assigned: strong filled Detailed bars on the left,
    /// centred text, filter at 100 but off, and Combined data. The colour resources start without
    /// colours, which OnThemeChanged or the Settings setter provide.
    /// </summary>
    public LiveScalperGroupColumnVolumeHistogram(ScalperGeneralSettings settings, DOMDataModelBase model, IModifierKeys modifierKeys, 
        IGetOrderParameters getPlaceOrderParameters, PlaceOrderModel placeOrderModel, IActionsManager so, INativeWindow wnd) : base(settings, model, modifierKeys)
    {
        HistogramRenderType = HistogramType.StrongFilling;
        HistogramPresentation = ScalperGroupColumnVolumeHistogram.HistogramPresentation.Detailed;
        ContentAligment = NativeAlignment.Center;
        HistogramAlignment = ScalperGroupColumnHistogram.HistogramAligment.LeftSide;
        AllowCustomizeForeColor = false;

        FilterValue = 100;
        UseFilter = false;
        AllowTotalFiltration = true;
       
        DataType = ScalperGroupColumnDataType.Combined;

        BuyVolumeColorResource = new ColorResource();
        BidRectangleColorResource = new ColorResource();

        SellVolumeColorResource = new ColorResource();
        AskRectangleColorResource = new ColorResource();

        this.scalper = model;
        this.getPlaceOrderParameters = getPlaceOrderParameters;

        this.placeOrderModel = placeOrderModel;

        this.so = so;
        this.wnd = wnd;

        stringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
    }

    /// <summary>
    /// Paints the side backgrounds first; then, for each row, it draws the size text, the bar and,
    /// in Hybrid, the MBO segments, ending with the hover frame. Row i sits at Rectangle.Y + i *
    /// Tick_HeightPixel, so items are drawn in list order from the top.
    /// </summary>
    public override void Draw(Graphics gr)
    {
        // The base draws first so everything here paints over it; nothing more is drawn without a
        // model or while the column is hidden.
        base.Draw(gr);

        if (LadderModel == null)
            return;

        if (!Visible)
            return;

        // Falls back to the main text font when the column has none of its own.
        Font f = this.Font ?? FontSettings.MainTextFont;

        try
        {
            if (BidsBackBrush != null || AsksBackBrush != null)
            {
                // int.MaxValue marks a row kind not found yet; the loop records the y of the first
                // Ask, Spread and Bid rows.
                int asksTop = int.MaxValue;
                int bidsTop = int.MaxValue;
                int spreadTop = int.MaxValue;

                for (int i = 0; i < LadderModel.Items.Count; i++)
                {
                    ScalperDataItemBase item = LadderModel.Items[i];
                    int itemY = Rectangle.Y + i * LadderModel.Tick_HeightPixel;

                    if (item.Type == ScalperDataItemType.Ask && asksTop == int.MaxValue)
                        asksTop = itemY;

                    if (item.Type == ScalperDataItemType.Spread && spreadTop == int.MaxValue)
                        spreadTop = itemY;

                    if (item.Type == ScalperDataItemType.Bid && bidsTop == int.MaxValue)
                        bidsTop = itemY;
                }

                // The ask fill starts at the column top and ends at the spread row or, without
                // one, at the first bid row; the bid fill runs from the first bid row to the
                // bottom. Example: top 0, 20 px rows, asks in rows 0-4, spread in row 5, bids from
                // row 6 gives asks 0 to 100 and bids from 120 down, and the spread row stays
                // unfilled. With no rows at all, the ask fill covers the whole column.
                asksTop = Math.Min(Rectangle.Y, asksTop);
                bidsTop = Math.Min(Rectangle.Bottom, bidsTop);
                spreadTop = Math.Min(spreadTop, bidsTop);

                if (AsksBackBrush != null && spreadTop - asksTop > 0)
                    gr.FillRectangle(AsksBackBrush, new Rectangle(Rectangle.X, asksTop, Rectangle.Width, spreadTop - asksTop));

                if (BidsBackBrush != null && Rectangle.Bottom - bidsTop > 0)
                    gr.FillRectangle(BidsBackBrush, new Rectangle(Rectangle.X, bidsTop, Rectangle.Width, Rectangle.Bottom - bidsTop));
            }
        }
        catch (Exception ex)
        {
            // A failure while painting backgrounds is logged, and the rows are still drawn.
            Core.Instance.Loggers.Log(ex);
        }

        // The size extremes span both sides, so bid and ask bars are scaled against the same
        // maximum.
        double maxSize = Math.Max(scalper.MaxBidSize, scalper.MaxAskSize);
        double minSize = Math.Min(scalper.MinBidSize, scalper.MinAskSize);

        for (int i = 0; i < LadderModel.Items.Count; i++)
        {
            ScalperDataItemBase item = LadderModel.Items[i];
            int y = Rectangle.Y + i * LadderModel.Tick_HeightPixel;

            // Rows with no size, and rows matching these type-and-column pairs, get only the hover
            // frame, with no text or bar.
            if (item.Size <= 0 ||
                (item.Type == ScalperDataItemType.Bid && DataType == ScalperGroupColumnDataType.OnlyBid) ||
                (item.Type == ScalperDataItemType.Ask && DataType == ScalperGroupColumnDataType.OnlyAsk))
            {
                DrawNewOrderRectangle(gr, item, y);
                continue;
            }

            Rectangle itemRect = new Rectangle(Rectangle.X, y, Rectangle.Width, LadderModel.Tick_HeightPixel);
            string text = FormattedValueProvider.FormatQuantity(item.Size, LadderModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);
            float textWidth = gr.MeasureString(text, f).Width;
            // RequiredWidth only grows here, keeping the widest size text seen plus 10 px of
            // padding.
            RequiredWidth = Math.Max(RequiredWidth, (int)textWidth + 10);

            // Example: FilterValue 100 marks a row of exactly 100 as filtered, because the test is
            // >=.
            bool filtered = UseFilter && item.Size >= FilterValue;
            Brush textBrush = filtered ? _filterTextBrush : item.Type == ScalperDataItemType.Bid ? BidRectangleColorResource.Brush : AskRectangleColorResource.Brush;
            Rectangle histogramRect = itemRect;
            Rectangle textRect = itemRect;

            // Hybrid reserves room for the widest possible label, the formatted maxSize plus 3 px.
            // With Near text the bar starts after that room, and with Far text it ends before it.
            // With Center text the size text is dropped and the bar keeps the full width.
            if (HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid)
            {
                string maxText = FormattedValueProvider.FormatQuantity(maxSize, LadderModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);
                int maxTextWidth = (int)gr.MeasureString(maxText, f).Width + 3;

                switch (ContentStringFormat.Alignment)
                {
                    case StringAlignment.Near:
                        histogramRect = new Rectangle(itemRect.X + maxTextWidth, itemRect.Y, itemRect.Width - maxTextWidth, itemRect.Height);
                        break;
                    case StringAlignment.Far:
                        histogramRect = new Rectangle(itemRect.X, itemRect.Y, itemRect.Width - maxTextWidth, itemRect.Height);
                        break;
                    case StringAlignment.Center:
                        textRect = Rectangle.Empty;
                        break;
                }
            }

            // A filtered row gets a bar pass even under NoDrawing, but the default branch then
            // makes its rectangle empty, so nothing is filled.
            if (HistogramRenderType != HistogramType.NoDrawing || filtered)
            {
                switch (HistogramRenderType)
                {
                    case HistogramType.StrongFilling:
                        // Width is size / maxSize of the available width, truncated; size 50 with
                        // max 200 in 80 px gives 20 px.
                        int histogramWidth = (int)(item.Size / maxSize * histogramRect.Width);

                        if (HistogramAlignment == ScalperGroupColumnHistogram.HistogramAligment.RightSide)
                            histogramRect = new Rectangle(histogramRect.Right - histogramWidth, y, histogramWidth, LadderModel.Tick_HeightPixel);
                        else
                            histogramRect = new Rectangle(histogramRect.Left, y, histogramWidth, LadderModel.Tick_HeightPixel);
                        break;
                    // SoftFilling keeps the full area, so only a Detailed brush then varies with
                    // size.
                    case HistogramType.SoftFilling:
                        break;
                    default:
                        histogramRect = Rectangle.Empty;
                        break;
                }

                // Filtered and FastView rows reuse shared brushes, while Detailed and Hybrid build
                // a new brush per row, which is disposed below.
                SolidBrush histogramBrush = null;

                if (filtered)
                    histogramBrush = _filterHistogramBackBrush;
                else if (HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.FastView)
                    histogramBrush = (SolidBrush)(item.Type == ScalperDataItemType.Bid ? BuyVolumeColorResource.Brush : SellVolumeColorResource.Brush);
                else if (HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Detailed)
                {
                    Color color = ((SolidBrush)(item.Type == ScalperDataItemType.Bid ? BuyVolumeColorResource.Brush : SellVolumeColorResource.Brush)).Color;

                    if (maxSize != minSize)
                    {
                        // Alpha grows with size and is capped at 140; size 30 with max 100 and min
                        // 10 gives 140 * 30 / 90 = 46. When max equals min, no brush is made and
                        // no bar is drawn.
                        int alpha = (int)(140d * (item.Size / (maxSize - minSize)));
                        alpha = Math.Min(140, alpha);
                        histogramBrush = new SolidBrush(Color.FromArgb(alpha, color));
                    }
                }
                else if (HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid)
                {
                    Color color = ((SolidBrush)(item.Type == ScalperDataItemType.Bid ? BuyVolumeColorResource.Brush : SellVolumeColorResource.Brush)).Color;

                    // Hybrid uses a fixed alpha of 50, with the resource-coloured MBO segments
                    // drawn over it.
                    if (maxSize != minSize)
                        histogramBrush = new SolidBrush(Color.FromArgb(50, color));
                }

                if (histogramBrush != null)
                    gr.FillRectangle(histogramBrush, histogramRect);

                // Only the brushes made above are disposed; the filter and colour-resource brushes
                // are shared and stay alive.
                if (!filtered && HistogramPresentation != ScalperGroupColumnVolumeHistogram.HistogramPresentation.FastView)
                    histogramBrush?.Dispose();
            }

            // Splits the bar into one segment per order level, each taking level.Size / item.Size
            // of the bar width; exact positions accumulate in left, and each edge is rounded.
            if (HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid && item.DetailedLevels != null)
            {
                double left = histogramRect.Left;
                int previousRight = (int)Math.Round(left);
                Rectangle levelRect = new Rectangle(0, histogramRect.Y, 0, histogramRect.Height);

                foreach (Level2Item level in item.DetailedLevels)
                {
                    double levelWidth = level.Size / item.Size * histogramRect.Width;
                    int levelX = (int)Math.Round(left);
                    int levelW = (int)Math.Round(levelWidth);

                    // Snaps each segment to the previous right edge so rounding leaves no gap or
                    // overlap. Example: three equal levels in 31.2 px give 0-10 and 10-20, then 21
                    // is pulled back to 20 and widened to 11, ending at 31.
                    if (levelX > previousRight)
                    {
                        levelX = previousRight;
                        levelW++;
                    }
                    else if (levelX < previousRight)
                    {
                        levelX = previousRight;
                        levelW--;
                    }

                    levelRect.X = levelX;
                    levelRect.Width = levelW;

                    if (level.Size > MBOFilter)
                    {
                        SolidBrush levelBrush = (SolidBrush)(item.Type == ScalperDataItemType.Bid ? BuyVolumeColorResource.Brush : SellVolumeColorResource.Brush);

                        // The one-pixel trim leaves a gap line and is undone straight after, so
                        // previousRight still uses the full width.
                        if (MBODrawBorders)
                            levelRect.Width--;

                        gr.FillRectangle(levelBrush, levelRect);

                        if (MBODrawBorders)
                            levelRect.Width++;

                        string levelText = FormattedValueProvider.FormatQuantity(level.Size, LadderModel.Symbol, ScalperRendererBase.DisplayQuantityInLots);

                        // A label is drawn only if it is narrower than the segment's exact width.
                        // The 30 px inflate gives the centred, ellipsis-trimmed string room, and
                        // it is undone before the next edge is read.
                        if (gr.MeasureString(levelText, f).Width < levelWidth)
                        {
                            levelRect.Inflate(30, 0);
                            gr.DrawString(levelText, f, textBrush, levelRect, stringFormat);
                            levelRect.Inflate(-30, 0);
                        }
                    }

                    left += levelWidth;
                    previousRight = levelRect.Right;
                }
            }

            // Keeps 2 px of padding on each side of the size text; the frame is drawn last so it
            // sits over text and bar.
            textRect.Inflate(-2, 0);
            gr.DrawString(text, f, textBrush, textRect, ContentStringFormat);
            DrawNewOrderRectangle(gr, item, y);
        }
    }

    /// <summary>
    /// Frames only the row whose price equals the hovered price exactly, inset by 1 px, and only
    /// while mouse trading is on.
    /// </summary>
    private void DrawNewOrderRectangle(Graphics gr, ScalperDataItemBase item, int y)
    {
        if (!IsMouseTraidingOn)
            return;

        if (double.IsNaN(MouseOnPrice))
            return;

        if (MouseOnPrice != item.Price)
            return;

        Rectangle rect = new Rectangle(Rectangle.X + 1, y + 1, Rectangle.Width - 2, LadderModel.Tick_HeightPixel - 2);
        gr.DrawRectangle(NewOrderRectanglePen, rect);
    }

    /// <summary>
    /// Creates both order pens, so it has to run before any frame is drawn. Volume colours get
    /// alpha 100 over the theme's buy and sell colours and text uses the primary text colour;
    /// filtered rows use the warning and secondary back colours.
    /// </summary>
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();

        BuyVolumeColorResource.Color = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.BuyColor);
        BidRectangleColorResource.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

        SellVolumeColorResource.Color = Color.FromArgb(100, ThemeManager.Instance.CurrentTheme.SellColor);
        AskRectangleColorResource.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;

        FilterHistogramBackColor = ThemeManager.Instance.CurrentTheme.StatusWarningColor;
        FilterTextColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;

        _askPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColor, 1)
        { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset };

        _bitPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColor, 1)
        { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset };
    }

    public override void Localize()
    {
        base.Localize();

        // Combined gets its own header, OnlyAsk is shown as Buy and every other type as Sell.
        if(DataType == ScalperGroupColumnDataType.Combined)
            HeaderText = TradingPlatform.BusinessLayer.loc._("Combined", null, OpenFlowToolkitInternalPlugin.BaseTitle);
        else if (DataType == ScalperGroupColumnDataType.OnlyAsk)
            HeaderText = TradingPlatform.BusinessLayer.loc._("Buy", null, OpenFlowToolkitInternalPlugin.BaseTitle);
        else
            HeaderText = TradingPlatform.BusinessLayer.loc._("Sell", null, OpenFlowToolkitInternalPlugin.BaseTitle);
    }

    /// <summary>
    /// Clicks outside the column return false so they stay unhandled here. A left click with mouse
    /// trading on returns TryPlaceOrder's result when an order is sent, and false for invalid
    /// parameters or a price inside the spread; the other paths return true.
    /// </summary>
    public override bool ProcessMouseDown(ScalperMouseNativeEventArgs e)
    {
        if (!Rectangle.Contains(e.Location))
            return false;

        switch (e.Button)
        {
            case NativeMouseButtons.Left:

                // Converts the click's y to a row price with the same call that sets MouseOnPrice,
                // so the click trades the framed row.
                double price = scalper.PixelToPrice(Rectangle.Y, e.Y);

                if (IsMouseTraidingOn)
                {
                    // Each early exit below swallows the click without an order; a missing order
                    // type or missing parameters are also logged as exceptions.
                    if (scalper.HasNoData)
                        return true;

                    OrderType type = placeOrderModel.OrderType;

                    if (type == null)
                    {
                        Core.Instance.Loggers.Log(new Exception("type == null"));
                        return true;
                    }

                    // In reduce-only mode, the platform's ReduceOnlyRule must allow this account
                    // and symbol before anything is sent.
                    if (scalper.ReduceOnlyMode && Core.Instance.RulesManager.IsAllowed(TradingOperation.ReduceOnlyRule, scalper.Account, scalper.Symbol).Status != TradingOperationStatus.Allowed)
                        return true;

                    PlaceOrderRequestParameters requestParameters = getPlaceOrderParameters?.CurrentPlaceOrderParameters(type);

                    if (requestParameters == null)
                    {
                        Core.Instance.Loggers.Log(new Exception("requestParametrs == null"));
                        return true;
                    }

                    if (requestParameters.OrderType == null)
                    {
                        Core.Instance.Loggers.Log(new ArgumentNullException("requestParametrs.OrderType == null"));
                        return true;
                    }

                    // Invalid parameters leave the click unhandled rather than consumed.
                    if (!requestParameters.IsValid())
                        return false;


                    // Stop orders take the click price as trigger price, and other orders as limit
                    // price.
                    if (type.Behavior == OrderTypeBehavior.Stop)
                        requestParameters.TriggerPrice = price;
                    else
                        requestParameters.Price = price;

                    // Combined infers the side from where the price lies: at or below the bid, a
                    // limit buys and a stop sells; at or above the ask, a limit sells and a stop
                    // buys. OnlyAsk always buys and OnlyBid always sells.
                    switch (DataType)
                    {
                        case ScalperGroupColumnDataType.Combined:

                            // A price strictly between bid and ask is refused with an error, and
                            // no order is sent.
                            if (price > requestParameters.Symbol.Bid && price < requestParameters.Symbol.Ask)
                            {
                                Application.Instance.Notifications.ShowError("The price will be placed in the past. Please correct it.", null);
                                return false;
                            }
                            else if (price <= requestParameters.Symbol.Bid)
                            {
                                if (type.Behavior == OrderTypeBehavior.Stop)
                                    requestParameters.Side = Side.Sell;
                                else
                                    requestParameters.Side = Side.Buy;
                            }
                            else if (price >= requestParameters.Symbol.Ask)
                            {
                                if (type.Behavior == OrderTypeBehavior.Stop)
                                    requestParameters.Side = Side.Buy;
                                else
                                    requestParameters.Side = Side.Sell;
                            }

                            break;
                        case ScalperGroupColumnDataType.OnlyAsk:
                            requestParameters.Side = Side.Buy;
                            break;
                        case ScalperGroupColumnDataType.OnlyBid:
                            requestParameters.Side = Side.Sell;
                            break;
                    }

                    // Reduce-only mode forces the ReduceOnly flag on: an existing item is set to
                    // true, otherwise a new true item is added and the list is assigned back to
                    // the parameters.
                    if (scalper.ReduceOnlyMode)
                    {
                        SettingItem item = requestParameters.AdditionalParameters.GetItemByName(OrderHubEmulation.ReduceOnlyAlias);

                        if (item == null)
                        {
                            item = new SettingItemBoolean(OrderHubEmulation.ReduceOnlyAlias, true);

                            var newAdditionalParameters = requestParameters.AdditionalParameters;
                            newAdditionalParameters.Add(item);

                            requestParameters.AdditionalParameters = newAdditionalParameters;
                        }
                        else
                            item.Value = true;
                    }

                    // Tags the order with its sending source; the provider's TryPlaceOrder result
                    // becomes the return value.
                    requestParameters.SendingSource = AppLocalization.Manager.Factory.Click_On_Price_in_MBO_What_to_buy_sell;

                    return getPlaceOrderParameters.TryPlaceOrder(requestParameters);
                }
                else
                {
                    // Without mouse trading, a notification is placed near the window: a short one
                    // for synthetic symbols, otherwise one suggesting another symbol whose trading
                    // account is enabled.
                    if(IsSyntheticSymbol)
                        Application.Instance.Notifications.ShowNotification("Trading", string.Empty, IconTypes.Information, NativeWindowDefaultPositionType.ManualWithCorrectingScreenBorders_CenterByPoint, wnd.Bounds);
                    else
                       Application.Instance.Notifications.ShowNotification("No trading account selected", "Selecting another symbol for which another trading account is enabled.", IconTypes.Information, NativeWindowDefaultPositionType.ManualWithCorrectingScreenBorders_CenterByPoint, wnd.Bounds);
                }

                return true;
            // A right click passes the clicked row's price to so.Close and sets clickedX so the
            // following mouse-up is also consumed.
            case NativeMouseButtons.Right:
                clickedX = true;
                double pr = scalper.PixelToPrice(Rectangle.Y, e.Y);
                so.Close(pr);

                return true;
            default:
                return true;
        }
    }

    /// <inheritdoc />
    public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
    {
        // The base class gets first chance; outside the column the hover price becomes NaN, which
        // hides the frame, and the move is left unhandled.
        if (base.ProcessMouseMove(e))
            return true;

        if (!Rectangle.Contains(e.Location))
        {
            MouseOnPrice = double.NaN;
            return false;
        }

        MouseOnPrice = scalper.PixelToPrice(Rectangle.Y, e.Y);
        return true;
    }

    /// <summary>
    /// Consumes exactly one mouse-up after a right click and resets the flag; otherwise the base
    /// result decides.
    /// </summary>
    public override bool ProcessMouseUp(ScalperMouseNativeEventArgs e)
    {
        if (base.ProcessMouseUp(e))
            return true;

        if (clickedX)
        {
            clickedX = false;
            return true;
        }

        return false;
    }

    public override bool ProcessMouseLeave(EventArgs e)
    {
        // Clearing the hover price on leave ensures no frame stays drawn.
        MouseOnPrice = double.NaN;

        return true;
    }

    /// <summary>
    /// Rendering settings.
    /// </summary>
    public override IList<SettingItem> Settings
    {
        // Builds the settings list on top of the base list. The item names here are the keys the
        // setter reads, so a name must change in both places. Relations show histogram alignment
        // only for Strong filling and the MBO options only for Hybrid; the Filter field is enabled
        // through FilterColorChange.
        get
        {
            var settings = base.Settings;

            SettingItemSeparatorGroup separatorGroup = new SettingItemSeparatorGroup(string.Empty, 200);

            if (DataType == ScalperGroupColumnDataType.OnlyAsk || DataType == ScalperGroupColumnDataType.Combined)
            {
                // The ASK pair holds the Bid text and Buy volume colours and the BID pair the Ask
                // text and Sell volume colours; the setter writes them back into the same
                // resources.
                settings.Add(new SettingItemPairColor("ASK", new PairColor(BidRectangleColorResource.Color, BuyVolumeColorResource.Color, loc._("Text", null, OpenFlowToolkitInternalPlugin.BaseTitle), loc._("Background", null, OpenFlowToolkitInternalPlugin.BaseTitle)), 0)
                {
                    Text = loc._("ASK color", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                    SortIndex = 220,
                    SeparatorGroup = separatorGroup,
                });
            }

            if (DataType == ScalperGroupColumnDataType.OnlyBid || DataType == ScalperGroupColumnDataType.Combined)
            {
                settings.Add(new SettingItemPairColor("BID", new PairColor(AskRectangleColorResource.Color, SellVolumeColorResource.Color, loc._("Text", null, OpenFlowToolkitInternalPlugin.BaseTitle), loc._("Background", null, OpenFlowToolkitInternalPlugin.BaseTitle)), 0)
                {
                    Text = loc._("BID color", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                    SortIndex = 221,
                    SeparatorGroup = separatorGroup,
                });
            }

            // Item values are the HistogramType ints, so GetItemByValue finds the current choice
            // and the setter can cast back.
            List<SelectItem>  M1DisplayTypeItems = new List<SelectItem>()
                {
                    new("No drawing", (int)HistogramType.NoDrawing){Text = loc._("No drawing", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                    new("Strong filling", (int)HistogramType.StrongFilling){Text = loc._("Strong filling", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                    new("Soft filling", (int)HistogramType.SoftFilling){Text = loc._("Soft filling", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                };

            settings.Add(new SettingItemSelectorLocalized("HistogramRenderType", SelectItemExtensions.GetItemByValue(M1DisplayTypeItems, (int)HistogramRenderType), M1DisplayTypeItems, 210)
            {
                Text = loc._("Display", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
            });

            // Visibility rule: the alignment selector shows only while Strong filling is selected.
            var M1DisplayTypeDependItem = new SettingItemRelationVisibility("HistogramRenderType", new[] { M1DisplayTypeItems.First(x => (int)x.Value == (int)HistogramType.StrongFilling) });

            List<SelectItem> M1HistogramAligmentItems = new List<SelectItem>()
            {
                new("Left side", (int)ScalperGroupColumnHistogram.HistogramAligment.LeftSide){Text = loc._("Left side", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                new("Right side", (int)ScalperGroupColumnHistogram.HistogramAligment.RightSide){Text = loc._("Right side", null, OpenFlowToolkitInternalPlugin.BaseTitle)}
            };

            settings.Add(new SettingItemSelectorLocalized("Display histogram", SelectItemExtensions.GetItemByValue(M1HistogramAligmentItems, (int)HistogramAlignment), M1HistogramAligmentItems, 211)
            {
                Text = loc._("Histogram alignment", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
                Relation = M1DisplayTypeDependItem,
                SortIndex = 212
            });

            List<SelectItem> M1HistogramDisplayPresentationItems = new List<SelectItem>()
            {
                new("Fast view", (int)ScalperGroupColumnVolumeHistogram.HistogramPresentation.FastView){Text = loc._("Fast view", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                new("Detailed", (int)ScalperGroupColumnVolumeHistogram.HistogramPresentation.Detailed){Text = loc._("Detailed", null, OpenFlowToolkitInternalPlugin.BaseTitle)},
                new("Hybrid", (int)ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid){Text = loc._("Hybrid", null, OpenFlowToolkitInternalPlugin.BaseTitle)}
            };

            settings.Add(new SettingItemSelectorLocalized("Display histogram presentation", SelectItemExtensions.GetItemByValue(M1HistogramDisplayPresentationItems, (int)HistogramPresentation), M1HistogramDisplayPresentationItems, 212)
            {
                Text = loc._("Histogram presentation", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
            });

            // The MBO filter and borders items show only while Hybrid is selected, the only
            // presentation that draws MBO segments.
            var M1HistogramDisplayPresentationDependItem = new SettingItemRelationVisibility("Display histogram presentation", new[] { M1HistogramDisplayPresentationItems.First(x => (int)x.Value == (int)ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid) });


            settings.Add(new SettingItemDouble("MBOMinVolumeFilter", MBOFilter, 213)
            {
                Text = loc._("MBO min volume filtration", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
                Minimum = 0,
                Relation = M1HistogramDisplayPresentationDependItem
            });

            settings.Add(new SettingItemBoolean("MBODrawBorders", MBODrawBorders, 214)
            {
                Text = loc._("MBO draw borders", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
                Relation = M1HistogramDisplayPresentationDependItem
            });


            // The check box on this pair is what the setter stores as UseFilter.
            settings.Add(new SettingItemPairColor("FilterColor", new PairColor(FilterTextColor, FilterHistogramBackColor,  loc._("Text", null, OpenFlowToolkitInternalPlugin.BaseTitle), loc._("Background", null, OpenFlowToolkitInternalPlugin.BaseTitle)), 300)
            {
                Text = loc._("Filter color", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
                WithCheckBox = true,
                Checked = UseFilter
            });

            // The Filter value's Enabled state follows that check box via FilterColorChange; an
            // empty value list is given for the FilterColor key.
            settings.Add(new SettingItemDouble("Filter", FilterValue, 310)
            {
                Text = loc._("Filter", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                SeparatorGroup = separatorGroup,
                Minimum = 0,
                Relation = new SettingItemRelation(new Dictionary<string, IEnumerable<object>>() { { "FilterColor", new List<object>() } }, FilterColorChange)
            });

            // Side back colours are offered only for the Combined column and share the FilterColor
            // item's separator group, or none if it is missing. AllowDisableColor lets the user
            // pick no colour, which becomes a null brush and no fill.
            if (DataType == ScalperGroupColumnDataType.Combined)
            {
                SettingItemSeparatorGroup sig = null;
                var BuyAskColorSet = SettingItemExtensions.GetItemByName(settings, "FilterColor");
                if (BuyAskColorSet != null)
                {
                    sig = BuyAskColorSet.SeparatorGroup;
                }

                settings.Add(new SettingItemColor("BidsColor", BidsBackColor, 0)
                {
                    Text = loc._("Bids back color", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                    SortIndex = 160,
                    SeparatorGroup = sig,
                    AllowDisableColor = true
                });
                settings.Add(new SettingItemColor("AsksColor", AsksBackColor, 0)
                {
                    Text = loc._("Asks back color", null, OpenFlowToolkitInternalPlugin.BaseTitle),
                    SortIndex = 170,
                    SeparatorGroup = sig,
                    AllowDisableColor = true
                });
            }

            // A hidden column still returns its settings, but marks every item hidden.
            if (Hidden)
            {
                foreach (var setting in settings)
                {
                    setting.VisibilityMode = VisibilityMode.Hide;
                }
            }

            return settings;
        }
        // Applies the base settings first, then reads each item by name; a missing or mistyped
        // item leaves the current value unchanged.
        set
        {
            base.Settings = value;

            SettingsHolder settingsHolder = new SettingsHolder(value);

            if (settingsHolder.TryGetValue("HistogramRenderType", out SettingItem setting))
            {
                HistogramRenderType = (HistogramType)((SelectItem)setting.Value).Value;
            }

            if (settingsHolder.TryGetValue("Display histogram", out setting))
            {
                HistogramAlignment = (ScalperGroupColumnHistogram.HistogramAligment)((SelectItem)setting.Value).Value;
            }

            // Besides storing the presentation, turns MBO item fetching on the model on for Hybrid
            // and off otherwise: OnlyAsk sets GetMBOBidItems, OnlyBid sets GetMBOAskItems, and
            // Combined sets both.
            if (settingsHolder.TryGetValue("Display histogram presentation", out setting))
            {
                HistogramPresentation = (ScalperGroupColumnVolumeHistogram.HistogramPresentation)((SelectItem)setting.Value).Value;

                switch (DataType)
                {
                    case ScalperGroupColumnDataType.OnlyAsk:
                        scalper.GetMBOBidItems = HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid;
                        break;
                    case ScalperGroupColumnDataType.OnlyBid:
                        scalper.GetMBOAskItems = HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid;
                        break;
                    case ScalperGroupColumnDataType.Combined:
                        scalper.GetMBOBidItems = HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid;
                        scalper.GetMBOAskItems = HistogramPresentation == ScalperGroupColumnVolumeHistogram.HistogramPresentation.Hybrid;
                        break;
                }
            }

            // Colour pairs are read by name from the raw list rather than the holder; Color1 is
            // the text colour and Color2 the background.
            if ((value.GetItemByName("ASK") as SettingItemPairColor)?.Value is PairColor ps)
            {
                BidRectangleColorResource.Color = ps.Color1;
                BuyVolumeColorResource.Color = ps.Color2;
            }

            if ((value.GetItemByName("BID") as SettingItemPairColor)?.Value is PairColor pr)
            {
                AskRectangleColorResource.Color = pr.Color1;
                SellVolumeColorResource.Color = pr.Color2;
            }

            // UseFilter follows the pair's check box, and the colour setters rebuild the filter
            // brushes.
            if (settingsHolder.TryGetValue("FilterColor", out setting) && setting is SettingItemPairColor settingItemPairColor &&
                settingItemPairColor.Value is PairColor pg)
            {
                UseFilter = settingItemPairColor.Checked;
                FilterTextColor = pg.Color1;
                FilterHistogramBackColor = pg.Color2;
            }

            if (settingsHolder.TryGetValue("Filter", out setting) && setting?.Value is double und)
            {
                FilterValue = und;
            }

            if (settingsHolder.TryGetValue("MBOMinVolumeFilter", out setting) && setting?.Value is double val)
            {
                MBOFilter = val;
            }

            if (settingsHolder.TryGetValue("MBODrawBorders", out setting) && setting?.Value is bool mbodb)
            {
                MBODrawBorders = mbodb;
            }

            // Assigning through the property setters rebuilds or clears the side back brushes.
            if (settingsHolder.TryGetValue("BidsColor", out setting) && setting is SettingItemColor settingItemColorbids &&
                settingItemColorbids.Value is Color bids)
            {
                BidsBackColor = bids;
            }

            if (settingsHolder.TryGetValue("AsksColor", out setting) && setting is SettingItemColor settingItemColorasks &&
                settingItemColorasks.Value is Color asks)
            {
                AsksBackColor = asks;
            }
        }
    }


    /// <summary>
    /// Relation callback for the Filter item: when the FilterColor pair changes, it sets the
    /// dependent item's Enabled to the pair's check state and returns true only if that changed it.
    /// Exceptions are logged and reported as no change.
    /// </summary>
    private bool FilterColorChange(SettingItemRelationParameters settingItemRelationParameters)
    {
        bool changed = false;

        try
        {
            if (settingItemRelationParameters.ChangedItem.Name.Equals("FilterColor"))
            {
                if (settingItemRelationParameters.ChangedItem is SettingItemPairColor)
                {
                    bool isChecked = ((SettingItemPairColor)settingItemRelationParameters.ChangedItem).Checked;

                    if (isChecked != settingItemRelationParameters.DependentItem.Enabled)
                    {
                        settingItemRelationParameters.DependentItem.Enabled = isChecked;
                        changed = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Core.Instance.Loggers.Log(ex);
        }

        return changed;
    }
}
