/*
 * Holds the appearance and state of a selectable date range on a chart: a main colour with a
 * matching brush and pen, the list of range borders, and flags. TryGetFromTo turns exactly two
 * borders into an ordered from/to pair. BarSelectorSettings prepares the translucent pen and
 * brushes used to highlight hovered and selected bars.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer.Utils;

public class DateRangeSettings
{
    #region Properties
    public Color DataRangeMainColor
    {
        get => dataRangeMainColor;

        // Sets a new brush each time but recolours the existing pen in place, so old references to
        // the brush keep the old colour while references to the pen follow the change.
        set
        {
            dataRangeMainColor = value;
            DataRangeMainBrush = new SolidBrush(dataRangeMainColor);
            DataRangeMainPen.Color = dataRangeMainColor;
        }
    }

    public Brush DataRangeMainBrush;
    public Pen DataRangeMainPen;

    public List<DateRangeStick> DateRange;
    public string PropertyGroup;
    public string NamePrefix;
    public bool KeepRange;
    public bool FirstInit;
    public bool OnlyOneBorder;

    #endregion Properties

    #region Fields

    private Color dataRangeMainColor;

    #endregion

    #region Constructors

    /// <summary>
    /// Defaults: a dark olive green pen and brush, an empty border list, an empty name prefix, and
    /// KeepRange on.
    /// </summary>
    public DateRangeSettings()
    {
        dataRangeMainColor = Color.DarkOliveGreen;
        DataRangeMainPen = new Pen(dataRangeMainColor);
        DataRangeMainBrush = new SolidBrush(dataRangeMainColor);
        DateRange = new List<DateRangeStick>();
        NamePrefix = string.Empty;
        KeepRange = true;
    }

    public DateRangeSettings(string propertyGroup) : this()
    {
        PropertyGroup = propertyGroup;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Attempts to get timestamps as a 2-element range (from, to).
    /// </summary>
    /// <returns>Return true, when getting range is successful.</returns>
    public bool TryGetFromTo(out double from, out double to)
    {
        from = to = 0;

        // Anything other than exactly two borders, including a null list, fails with both outputs
        // left at 0.
        if (DateRange == null || DateRange.Count != 2)
            return false;

        // The two borders may be in either order; Min and Max put the earlier value in from.
        from = Math.Min(DateRange[0].Data, DateRange[1].Data);
        to = Math.Max(DateRange[0].Data, DateRange[1].Data);
        return true;
    }

    #endregion Methods

    #region Property Dialog Staff

    public ArrayList Properties
    {
        get
        {
            return new ArrayList();
        }
    }

    public void callBack(ArrayList properties)
    {
    }

    #endregion
}

public class BarSelectorSettings
{
    #region Properties

    /// <summary>
    /// The hover pen, a 2 px solid line, and both hover brushes share one translucent base colour.
    /// The selection brush has its own colour.
    /// </summary>
    public BarSelectorSettings()
    {
        var dataRangeBaseColor = Color.FromArgb(80, 0, 86, 108);
        penHoverBar = Utils.ProcessPen(dataRangeBaseColor, 2, BusinessLayer.LineStyle.Solid);
        brushHoverBar = new SolidBrush(dataRangeBaseColor);
        brusSmallSizeHoverBar = new SolidBrush(dataRangeBaseColor);

        brusSmallSizeSelectionBar = new SolidBrush(Color.FromArgb(26, 250, 255, 0));
    }

    #endregion Properties

    #region Fields

    public Pen penHoverBar;
    public SolidBrush brushHoverBar;
    public SolidBrush brusSmallSizeHoverBar;
    public SolidBrush brusSmallSizeSelectionBar;
    #endregion Fields
}
