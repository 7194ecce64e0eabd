/*
 * Extends the scale settings with per-axis number format strings, a pen for the GridPriceHL lines
 * and the price scale font. The colour and width setters keep that pen in step with the stored
 * values. GetFormat gives renderers the format string for the axis they draw.
 */
using System.Drawing;
using j;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberScaleRendererSettings : ChartBaseScaleRendererSettings
{
    /// <summary>
    /// All three formats start out identical, built with precision 4.
    /// </summary>
    public string StringFormatX = FormatStringGenerator.GetFormatWithPrecision(4, ll.걁());

    public string StringFormatY = FormatStringGenerator.GetFormatWithPrecision(4, ll.걁());

    public string StringFormatOverlayY = FormatStringGenerator.GetFormatWithPrecision(4, ll.걁());

    protected Color gridPriceHLColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;

    private int gridPriceHLWidth = 1;

    public Pen gridPriceHLPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.MiddleBackColor), LineStyle.Dotted);

    private Font priceScaleFont = new Font(ll.걞(), 10f, GraphicsUnit.Pixel);

    public Color GridPriceHLColor
    {
        get
        {
            return gridPriceHLColor;
        }
        set
        {
            gridPriceHLColor = value;
            gridPriceHLPen.Color = gridPriceHLColor;
        }
    }

    public int GridPriceHLWidth
    {
        get
        {
            return gridPriceHLWidth;
        }
        set
        {
            gridPriceHLWidth = value;
            gridPriceHLPen.Width = gridPriceHLWidth;
        }
    }

    public Font PriceScaleFont
    {
        get
        {
            return priceScaleFont;
        }
        set
        {
            // PlateFont follows whichever of ScaleFont or PriceScaleFont was set last.
            priceScaleFont = value;
            PlateFont = value;
        }
    }

    public string GetFormat(AxisTypes axis)
    {
        switch (axis)
        {
            case AxisTypes.AxisX:
                return StringFormatX;
            case AxisTypes.AxisY:
                return StringFormatY;
            case AxisTypes.AxisOverlayY:
                return StringFormatOverlayY;
            // Any other axis value is formatted as the Y axis.
            default:
                return StringFormatY;
        }
    }

    public override void ThemeChanged(bool applyToTable)
    {
        // The base call already applies the four scale colours; this block sets them again and
        // adds GridPriceHLColor, all only while ResetLayouts is set.
        base.ThemeChanged(applyToTable);
        if (Utils.ResetLayouts)
        {
            ScaleAxisColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            ScaleBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            ScaleTextColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            ScaleGridColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            GridPriceHLColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
        }
    }

    public ChartNumberScaleRendererSettings()
    {
    }
}
