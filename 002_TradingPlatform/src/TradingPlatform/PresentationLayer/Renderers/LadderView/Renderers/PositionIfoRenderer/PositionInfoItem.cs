/*
 * Draws one labelled cell of a position summary: a caption at the top and a formatted value at the
 * bottom. The value is read from a shared PositionInfoDataObject according to Type. Draw asks
 * GetValueForBackGroundFormatting for the numeric value and getLabel for its text, and _getCaption
 * for the title. It then picks a brush pair by the value's sign and paints inside DrawingRect. The
 * data object is only read here, so its Recalculate must run before Draw for the cell to show
 * current figures. The constructor runs ThemeChanged and Localize, which build the brushes and
 * caption strings Draw depends on.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Scalper;

namespace TradingPlatform.PresentationLayer.Renderers.LadderView.Renderers.PositionIfoRenderer;

/// <summary>
/// The PositionInfoItem.
/// </summary>
public class PositionInfoItem : ICustomizable, ILocalizable
{
    /// <summary>
    /// The PositionInfoTypeEnum.
    /// </summary>
    public PositionInfoTypeEnum Type;

    /// <summary>
    /// The rectangle.
    /// </summary>
    public Rectangle DrawingRect;

    /// <summary>
    /// The Visibility.
    /// </summary>
    public bool Visible;

    /// <summary>
    /// The sort index.
    /// </summary>
    public int SortIndex;

    /// <summary>
    /// The is hovered.
    /// </summary>
    public bool isHovered;

    /// <summary>
    /// Background Colors.
    /// </summary>
    public Color BuyBackgroundColor { get { return _buyBackgroundBrush == null ? Color.Empty : _buyBackgroundBrush.Color; } set { if (_buyBackgroundBrush != null) { _buyBackgroundBrush.Color = value; } } }
    /// <summary>
    /// Each color property reads or changes the matching brush in place and returns Color.Empty
    /// while that brush is null. A color set this way is lost the next time ThemeChanged runs,
    /// because that call replaces every brush with a new one built from the theme.
    /// </summary>
    public Color SellBackgroundColor { get { return _sellBackgroundBrush == null ? Color.Empty : _sellBackgroundBrush.Color; } set { if (_sellBackgroundBrush != null) { _sellBackgroundBrush.Color = value; } } }

    /// <summary>
    /// Text Colors.
    /// </summary>
    public Color BuyTextColor { get { return _buyTextBrush == null ? Color.Empty : _buyTextBrush.Color; } set { if (_buyTextBrush != null) { _buyTextBrush.Color = value; } } }
    /// <summary>
    /// The same rule holds for these text colors: the setter changes the existing brush, and
    /// ThemeChanged later overwrites it.
    /// </summary>
    public Color SellTextColor { get { return _sellTextBrush == null ? Color.Empty : _sellTextBrush.Color; } set { if (_sellTextBrush != null) { _sellTextBrush.Color = value; } } }
    public Color ProfitTextColor { get { return _profitTextBrush == null ? Color.Empty : _profitTextBrush.Color; } set { if (_profitTextBrush != null) { _profitTextBrush.Color = value; } } }
    public Color LossTextColor { get { return _lossTextBrush == null ? Color.Empty : _lossTextBrush.Color; } set { if (_lossTextBrush != null) { _lossTextBrush.Color = value; } } }

    /// <summary>
    /// Value-based Backgournd Colors.
    /// </summary>
    public Color ProfitBackgroundColor { get { return _profitBackgroundBrush == null ? Color.Empty : _profitBackgroundBrush.Color; } set { if (_profitBackgroundBrush != null) { _profitBackgroundBrush.Color = value; } } }
    public Color LossBackgroundColor { get { return _lossBackgroundBrush == null ? Color.Empty : _lossBackgroundBrush.Color; } set { if (_lossBackgroundBrush != null) { _lossBackgroundBrush.Color = value; } } }

    #region Private fields

    /// <summary>
    /// The calculator passed to the constructor is held by reference. Every getter below reads
    /// whatever its last Recalculate left, and null properties mean no data.
    /// </summary>
    private PositionInfoDataObject _data;

    // colors

    private SolidBrush _drawBrush;
    /// <summary>
    /// _drawBrush and _drawTextBrush are the pair used by the current Draw.
    /// RecalculateBrushesForCurrentData points them at one of the theme brushes below, so changing
    /// a theme brush's color also changes the pair.
    /// </summary>
    private SolidBrush _drawTextBrush;
    private SolidBrush _captionTextBrush;

    /// <summary>
    /// These brushes are created by ThemeChanged. Draw uses them only through the
    /// _drawBrush/_drawTextBrush selection.
    /// </summary>
    private SolidBrush _buyBackgroundBrush;

    private SolidBrush _buyTextBrush;
    private SolidBrush _sellBackgroundBrush;
    private SolidBrush _sellTextBrush;
    private SolidBrush _profitBackgroundBrush;
    private SolidBrush _profitTextBrush;
    private SolidBrush _lossBackgroundBrush;
    private SolidBrush _lossTextBrush;
    private SolidBrush _grayBackgroundBrush;
    private SolidBrush _grayTextBrush;
    private SolidBrush _masterGrayBackgroundBrush;
    private SolidBrush _secondarygrayTextBrush;
    private SolidBrush _primaryTextBrush;
    private SolidBrush _priceBackgroundBrush;
    private SolidBrush _breakEvenAboveBackgroundBrush;
    private SolidBrush _breakEvenBelowBackgroundBrush;
    private SolidBrush _breakEvenBelowTextBrush;

    // fonts

    private Font _captionFont;
    private Font _textFont;

    // formats
    private StringFormat _captionFormat;
    private StringFormat _textFormat;

    /// <summary>
    /// Caption texts are filled by Localize and must be set before _getCaption is first used.
    /// </summary>
    private string _plByCurrencyText;
    private string _plByCurrencyNotAvailableText;
    private string _averageOpenPriceText;
    private string _breakEvenText;
    private string _netQtyText;
    private string _longQtyText;
    private string _shortQtyText;
    private string _liquidationText;
    private string _notavailableText;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PositionInfoItem"/> class.
    /// </summary>
    public PositionInfoItem(PositionInfoTypeEnum type, PositionInfoDataObject calculator, int sortIndex = 0, bool visible = false)
    {
        // Cells start hidden unless the caller passes visible=true; the Settings setter can change
        // this later.
        Visible = visible;
        SortIndex = sortIndex;
        Type = type;
        _data = calculator;

        // This white text brush serves only until the first Draw, which always reassigns
        // _drawTextBrush.
        _drawTextBrush = new SolidBrush(Color.White);
        // Both formats center the text both ways, keep it on one line and trim the end with an
        // ellipsis when the cell is too narrow.
        _captionFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = StringFormatFlags.NoWrap
        };
        _textFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = StringFormatFlags.NoWrap
        };
        // The caption font is 9 pixels high, built from the scalper font family. The value font is
        // a shared resource that this class does not create.
        _captionFont = new Font(Resources.Fonts.GetFontByFamilyName(Resources.Fonts.ScalperFont), 9, GraphicsUnit.Pixel);
        _textFont = Resources.Fonts.UbuntuBold12;
        // These calls must stay in the constructor: without them Draw would use null brushes and
        // captions. The apply argument is not read by ThemeChanged.
        ThemeChanged(true);
        Localize();
    }

    /// <summary>
    /// Returns true if mouse move event processed
    /// </summary>
    public bool ProcessMouseMove(NativeMouseEventArgs e)
    {
        // Only visible profit/loss cells report a hit under the pointer. Every other type returns
        // false even when the pointer is inside it.
        if (Visible && DrawingRect.Contains(e.Location) && (Type == PositionInfoTypeEnum.PLByTicks || Type == PositionInfoTypeEnum.PLByCurrency))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Draws the specified GR.
    /// </summary>
    /// <param name="gr">The GR.</param>
    public void Draw(Graphics gr)
    {
        // The clip keeps caption and value text from painting over neighbouring cells; ResetClip
        // at the end undoes it.
        gr.SetClip(DrawingRect);

        // The value is read once per draw. It drives the brush choice and the quantity
        // abbreviation, while getLabel reads it again to build the text.
        double? textForBackGroundFormatting = GetValueForBackGroundFormatting();
        string text = loc._(getLabel());
        string caption = _getCaption();

        RecalculateBrushesForCurrentData(textForBackGroundFormatting);

        gr.FillRectangle(_drawBrush, DrawingRect);

        var captionRect = DrawingRect;
        // The caption strip is the measured text height plus 2 pixels, shifted up by 1 so it sits
        // against the top edge.
        captionRect.Height = (int)gr.MeasureString(caption, _captionFont).Height + 2;
        captionRect.Y -= 1;

        gr.DrawString(caption, _captionFont, _captionTextBrush, captionRect, _captionFormat);

        // go to bottom of the rectangle.
        var textRect = DrawingRect;
        textRect.Height = (int)gr.MeasureString(text, _textFont).Height + 2;

        if (Type == PositionInfoTypeEnum.NetQTY || Type == PositionInfoTypeEnum.LongQTY ||
            Type == PositionInfoTypeEnum.ShortQTY)
        {
            // For quantity cells whose text is at least as wide as the cell, the text is
            // abbreviated again. A null value skips this, so "N/A" is never abbreviated.
            if (textForBackGroundFormatting is not null && gr.MeasureString(text, _textFont).Width >= textRect.Width)
            {
                text = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.FormatAbbreviated((double)textForBackGroundFormatting, text, true);
            }
        }

        // The value is bottom-aligned with a 3-pixel margin. For example, with DrawingRect Y=10
        // and Height=40 the bottom is 50; a 16-pixel text gives Height 18 and Y = 50 - 18 - 3 =
        // 29.
        textRect.Y = DrawingRect.Bottom - textRect.Height - 3;

        gr.DrawString(text, _textFont, _drawTextBrush, textRect, _textFormat);

        gr.ResetClip();
    }

    private double? GetValueForBackGroundFormatting()
    {
        switch (Type)
        {
            case PositionInfoTypeEnum.PLByCurrency:

                if (_data.PLNetByCurrency is not null)
                    return _data.PLNetByCurrency;

                return _data.PLGrossByCurrency;
            case PositionInfoTypeEnum.PLByTicks:
                return _data.PLByTicks;
            case PositionInfoTypeEnum.AverageOpenPrice:
                return _data.AverageOpenPrice;
            case PositionInfoTypeEnum.BreakEven:
                return _data.BreakEven;
            case PositionInfoTypeEnum.NetQTY:
                return _data.NetQty;
            case PositionInfoTypeEnum.ShortQTY:
                return Convert.ToDouble(_data.ShortQTY);
            case PositionInfoTypeEnum.LongQTY:
                return Convert.ToDouble(_data.LongQTY);
            case PositionInfoTypeEnum.LiquidationPrice:
                return _data.LiquidationPrice;
        }

        return 0.0;
    }

    /// <summary>
    /// Gets the label.
    /// </summary>
    public string getLabel()
    {
        // A null value gives the localized N/A when the data has a net quantity, meaning positions
        // were found. Otherwise it gives the fixed "N/A".
        double? formattingValue = GetValueForBackGroundFormatting();

        if (!formattingValue.HasValue)
        {
            if (_data.NetQty.HasValue)
                return _notavailableText;

            return "N/A";
        }

        var value = (double)formattingValue.Value;

        switch (Type)
        {
            case PositionInfoTypeEnum.PLByCurrency:

                // The net asset is used when present, otherwise the gross one. With no asset the
                // number is printed without a currency.
                Asset asset = _data.AssetNet ?? _data.AssetGross;

                if (asset is null)
                    return value.ToString();

                return asset.FormatPriceWithCurrency(value);

            case PositionInfoTypeEnum.PLByTicks:
                // Ticks are formatted as an offset by the instrument.
                return _data.Instrument.FormatOffset(value, "Pnl by ticks");
            case PositionInfoTypeEnum.AverageOpenPrice:
            case PositionInfoTypeEnum.BreakEven:

                if (_data.Instrument is null)
                    return value.ToString();

                return _data.Instrument.FormatPriceWithMaxPrecision(value);
            // Net quantity is formatted in lots or units according to the scalper-wide flag. It is
            // then abbreviated when global abbreviation is on or when the cell is not wider than
            // the measured text.
            case PositionInfoTypeEnum.NetQTY:
                string netText;

                if (_data.Instrument is not null)
                {
                    netText = _data.Instrument.FormatQuantity(value, ScalperRendererBase.DisplayQuantityInLots,
                        forceShortNumeralSystem: false);
                }
                else
                {
                    netText = value.ToString();
                }
                var width = TextRenderer.MeasureText(netText!, _textFont).Width;
                netText = global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.FormatAbbreviated(value, netText,
                    global::TradingPlatform.PresentationLayer.Renderers.Scalper.Helpers.ScalperFormatting.AbbreviateLargeValues || DrawingRect.Width <= width);

                return netText;
            case PositionInfoTypeEnum.LongQTY:
                if (!_data.LongQTY.HasValue)
                    return value.ToString();
                return _data.LongQTY.ToString();
            case PositionInfoTypeEnum.ShortQTY:
                if (!_data.ShortQTY.HasValue)
                    return value.ToString();
                return _data.ShortQTY.ToString();
            case PositionInfoTypeEnum.LiquidationPrice:
                // The liquidation price is printed with plain ToString, not instrument formatting.
                // With no instrument the method falls through to the fixed "N/A".
                if (_data.Instrument is not null && _data.LiquidationPrice.HasValue)
                    return _data.LiquidationPrice.Value.ToString();
                break;
        }

        return "N/A";
    }

    /// <summary>
    /// The profit/loss and ticks cells share a caption that depends only on whether a net PnL in
    /// currency exists.
    /// </summary>
    private string _getCaption()
    {
        switch (Type)
        {
            case PositionInfoTypeEnum.PLByCurrency:
            case PositionInfoTypeEnum.PLByTicks:

                if (_data.PLNetByCurrency is not null)
                    return _plByCurrencyText;

                return _plByCurrencyNotAvailableText;
            case PositionInfoTypeEnum.AverageOpenPrice:
                return _averageOpenPriceText;
            case PositionInfoTypeEnum.BreakEven:
                return _breakEvenText;
            case PositionInfoTypeEnum.NetQTY:
            case PositionInfoTypeEnum.LongShortQty:
                return _netQtyText;
            case PositionInfoTypeEnum.LongQTY:
                return _longQtyText;
            case PositionInfoTypeEnum.ShortQTY:
                return _shortQtyText;
            case PositionInfoTypeEnum.LiquidationPrice:
                return _liquidationText;
            default:
                return "None";
        }
    }

    /// <summary>
    /// Comparisons with a null value are false both ways, so null and zero both land in the neutral
    /// branch. Positive values pick profit brushes and negative values pick loss brushes.
    /// </summary>
    private void RecalculateBrushesForCurrentData(double? valueForBackGroundFormatting)
    {
        switch (Type)
        {
            case PositionInfoTypeEnum.PLByCurrency:
            case PositionInfoTypeEnum.PLByTicks:

                if (valueForBackGroundFormatting > 0)
                {
                    _drawBrush = _profitBackgroundBrush;
                    _drawTextBrush = _profitTextBrush;
                }
                else if (valueForBackGroundFormatting < 0)
                {
                    _drawBrush = _lossBackgroundBrush;
                    _drawTextBrush = _lossTextBrush;
                }
                else
                {
                    _drawBrush = _grayBackgroundBrush;
                    _drawTextBrush = _grayTextBrush;
                }
                break;
            // Price cells use fixed brushes whatever the value.
            case PositionInfoTypeEnum.AverageOpenPrice:
            case PositionInfoTypeEnum.LiquidationPrice:
                _drawTextBrush = _primaryTextBrush;
                _drawBrush = _priceBackgroundBrush;
                break;
            // Break-even uses buy text above zero, and null or zero gives the neutral gray pair.
            case PositionInfoTypeEnum.BreakEven:
                if (valueForBackGroundFormatting > 0)
                {
                    _drawBrush = _breakEvenAboveBackgroundBrush;
                    _drawTextBrush = _buyTextBrush;
                }
                else if (valueForBackGroundFormatting < 0)
                {
                    _drawBrush = _breakEvenBelowBackgroundBrush;
                    _drawTextBrush = _breakEvenBelowTextBrush;
                }
                else
                {
                    _drawBrush = _masterGrayBackgroundBrush;
                    _drawTextBrush = _secondarygrayTextBrush;
                }
                break;
            case PositionInfoTypeEnum.LongQTY:
                _drawBrush = _masterGrayBackgroundBrush;
                _drawTextBrush = _buyTextBrush;
                break;
            case PositionInfoTypeEnum.ShortQTY:
                _drawBrush = _masterGrayBackgroundBrush;
                _drawTextBrush = _sellTextBrush;
                break;
            // Net quantity uses buy brushes when long, sell brushes when short, and the neutral
            // pair when flat or unknown.
            case PositionInfoTypeEnum.NetQTY:
                if (valueForBackGroundFormatting > 0)
                {
                    _drawBrush = _buyBackgroundBrush;
                    _drawTextBrush = _buyTextBrush;
                }
                else if (valueForBackGroundFormatting < 0)
                {
                    _drawBrush = _sellBackgroundBrush;
                    _drawTextBrush = _sellTextBrush;
                }
                else
                {
                    _drawBrush = _masterGrayBackgroundBrush;
                    _drawTextBrush = _secondarygrayTextBrush;
                }
                break;
            // This type always has a value of 0.0, so it is colored from the data object's
            // AllInShort and AllInLong flags instead.
            case PositionInfoTypeEnum.LongShortQty:

                if (_data.AllInShort)
                {
                    _drawBrush = _buyBackgroundBrush;
                    _drawTextBrush = _buyTextBrush;
                }
                else if (_data.AllInLong)
                {
                    _drawBrush = _sellBackgroundBrush;
                    _drawTextBrush = _sellTextBrush;
                }
                else
                {
                    _drawBrush = _masterGrayBackgroundBrush;
                    _drawTextBrush = _secondarygrayTextBrush;
                }
                break;
            // Any other type uses the neutral pair.
            default:
                _drawBrush = _masterGrayBackgroundBrush;
                _drawTextBrush = _secondarygrayTextBrush;
                break;
        }
    }

    /// <summary>
    /// Apply Theme Changes.
    /// </summary>
    public void ThemeChanged(bool apply)
    {
        // recalculate colors

        _primaryTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        // Every background brush takes the theme's SecondaryBackColor. The sign therefore shows
        // through text color: BuyColor for buy, profit and above break-even, and SellColor for
        // sell, loss and below break-even.
        _priceBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _buyBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _buyTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);

        _sellBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _sellTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);

        _breakEvenAboveBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _breakEvenBelowTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
        _breakEvenBelowBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);

        _profitBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _profitTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);

        _lossBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _lossTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);

        _masterGrayBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _secondarygrayTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);

        _grayBackgroundBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _grayTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);

        // _drawBrush is replaced here, but _drawTextBrush is not, so it keeps the old-theme brush
        // until the next Draw selects again.
        _drawBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
        _captionTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
    }

    /// <summary>
    /// Localize label.
    /// </summary>
    public void Localize()
    {
        // Captions are translated once, so Localize must run again after a language change. Both
        // profit/loss captions are chosen later by _getCaption.
        _plByCurrencyText = loc._("P&L");
        _plByCurrencyNotAvailableText = loc._("P&L Ticks");
        _averageOpenPriceText = loc._("Open");
        _netQtyText = loc._("Net Qty");
        _breakEvenText = loc._("B-Even");
        _longQtyText = loc._("Long Qty");
        _shortQtyText = loc._("Short Qty");
        _liquidationText = loc._("Liq Price");
        // This translated N/A is used only when positions exist; other empty cases return the
        // fixed "N/A".
        _notavailableText = loc._("N/A");
    }

    /// <summary>
    /// Gets the settings.
    /// </summary>
    public System.Collections.Generic.IList<SettingItem> Settings
    {
        // The only setting is a boolean keyed by the enum name plus " Visibility", for example
        // "NetQTY Visibility", and it is shown only in customization mode.
        get
        {
            var sItems = new System.Collections.Generic.List<SettingItem>();
            SettingItemBoolean item = new SettingItemBoolean(this.Type.ToString() + " Visibility", this.Visible)
            {
                VisibilityMode = VisibilityMode.Customization
            };
            sItems.Add(item);
            return sItems;
        }
        set
        {
            // The setter reads only the visibility key. A missing key leaves Visible unchanged,
            // and renaming an enum member would orphan its saved value.
            var settings = new SettingsHolder(value);

            if (settings.TryGetValue(this.Type.ToString() + " Visibility", out var item))
                this.Visible = (bool)item.Value;
        }
    }
}
