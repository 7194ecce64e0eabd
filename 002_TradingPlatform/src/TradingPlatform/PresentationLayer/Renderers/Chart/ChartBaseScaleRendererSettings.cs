/*
 * Holds the colours, pens, brushes and fonts that scale renderers draw with. Each colour property
 * stores its value and copies it into the matching pen or brush, so drawing code can use the
 * public pen and brush fields directly. Assigning those fields directly bypasses the stored
 * colour. ThemeChanged reapplies theme colours, but only while Utils.ResetLayouts is set.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartBaseScaleRendererSettings : ICustomizable
{
    public Color ScaleGridColor
    {
        get
        {
            return scaleGridColor;
        }
        set
        {
            scaleGridColor = value;
            scaleGridPen.Color = value;
        }
    }

    public int ScaleGridWidth
    {
        get
        {
            return scaleGridWidth;
        }
        set
        {
            scaleGridWidth = value;
            scaleGridPen.Width = scaleGridWidth;
        }
    }

    /// <summary>
    /// Utils.ProcessPen receives the current pen and the new style, and its return value becomes
    /// scaleGridPen, so the style takes effect only through that call.
    /// </summary>
    public LineStyle ScaleGridStyle
    {
        get
        {
            return scaleGridStyle;
        }
        set
        {
            scaleGridStyle = value;
            scaleGridPen = Utils.ProcessPen(scaleGridPen, scaleGridStyle);
        }
    }

    private int scaleGridWidth = 1;

    private LineStyle scaleGridStyle;

    protected Color scaleGridColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;

    /// <summary>
    /// Starts dotted, but the constructor immediately runs ScaleGridStyle = Solid over it. Field
    /// initialisers run before the constructor body, so the pen exists by then.
    /// </summary>
    public Pen scaleGridPen = Utils.ProcessPen(new Pen(ThemeManager.Instance.CurrentTheme.MiddleBackColor), LineStyle.Dotted);

    public bool ScaleGridVisibility = true;

    protected Color scaleAxisColor = Color.DimGray;

    public Pen scaleAxisPen = new Pen(Color.DimGray);

    protected Color scaleBackColor = Color.White;

    public SolidBrush scaleBackBrush = new SolidBrush(Color.White);

    protected Color scaleTextColor = Color.Black;

    public SolidBrush scaleTextBrush = new SolidBrush(Color.Black);

    /// <summary>
    /// PlateFont and scaleFont start as separate Font objects with the same family, size 10 and
    /// pixel units.
    /// </summary>
    public Font PlateFont = new Font(j.ll.걞(), 10f, GraphicsUnit.Pixel);

    private Font scaleFont = new Font(j.ll.걞(), 10f, GraphicsUnit.Pixel);

    public Color ScaleAxisColor
    {
        get
        {
            return scaleAxisColor;
        }
        set
        {
            scaleAxisColor = value;
            scaleAxisPen.Color = value;
        }
    }

    public Color ScaleBackColor
    {
        get
        {
            return scaleBackColor;
        }
        set
        {
            scaleBackColor = value;
            scaleBackBrush.Color = value;
        }
    }

    public Color ScaleTextColor
    {
        get
        {
            return scaleTextColor;
        }
        set
        {
            scaleTextColor = value;
            scaleTextBrush.Color = value;
        }
    }

    /// <summary>
    /// Setting the scale font also replaces PlateFont, so both then refer to the same Font
    /// instance.
    /// </summary>
    public Font ScaleFont
    {
        get
        {
            return scaleFont;
        }
        set
        {
            scaleFont = value;
            PlateFont = value;
        }
    }

    /// <summary>
    /// applyToTable is not read here. With ResetLayouts off, the current colours are left as they
    /// are.
    /// </summary>
    public virtual void ThemeChanged(bool applyToTable)
    {
        if (Utils.ResetLayouts)
        {
            ScaleAxisColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
            ScaleBackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            ScaleTextColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            ScaleGridColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
        }
    }

    public virtual IList<SettingItem> Settings
    {
        get
        {
            return new List<SettingItem>();
        }
        set
        {
        }
    }

    public ChartBaseScaleRendererSettings()
    {
        ScaleGridStyle = LineStyle.Solid;
    }
}
