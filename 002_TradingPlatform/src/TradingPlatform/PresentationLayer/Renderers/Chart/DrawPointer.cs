/*
 * Bundles the arguments of ChartUtils.DrawPointer for a price plate so the plates can be collected
 * and drawn later. DrawPointerComparer sets the order in which they are sorted.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;
using System.Drawing;

public class DrawPointer
{
    public readonly int yLocation;
    public readonly double priceValue;
    public readonly SolidBrush backgroundBrush;
    public readonly SolidBrush textBrush;
    public readonly string formatPriceValue;
    public readonly Font Font;
    public readonly Pen borderPen;
    public readonly StringFormat StringFormat;
    public readonly DrawPointerTypeEnum DrawPointerTypeEnum;
    /// <summary>
    /// The initializer value 1 is always replaced by the constructor, whose default for sortIndex
    /// is -1.
    /// </summary>
    public readonly int SortIndex = 1;

    public DrawPointer(DrawPointerTypeEnum DrawPointerTypeEnum, double curPriceValue, SolidBrush backgroundBrush,
        SolidBrush textBrush, string formatcurPriceValue, Font f = null, Pen borderPen = null,
        StringFormat sf = null, int yLocation = -1, int sortIndex = -1)
    {
        priceValue = curPriceValue;
        this.backgroundBrush = backgroundBrush;
        this.textBrush = textBrush;
        formatPriceValue = formatcurPriceValue;
        Font = f;
        this.borderPen = borderPen;
        StringFormat = sf;
        this.DrawPointerTypeEnum = DrawPointerTypeEnum;
        this.yLocation = yLocation;
        SortIndex = sortIndex;
    }
}

public class DrawPointerComparer : IComparer<DrawPointer>
{
    /// <summary>
    /// Orders by pointer type descending, since y is compared to x, then by SortIndex ascending,
    /// then by price ascending.
    /// </summary>
    public int Compare(DrawPointer x, DrawPointer y)
        => x.DrawPointerTypeEnum != y.DrawPointerTypeEnum ? y.DrawPointerTypeEnum.CompareTo(x.DrawPointerTypeEnum) :
            x.SortIndex != y.SortIndex ? x.SortIndex.CompareTo(y.SortIndex) :
            x.priceValue.CompareTo(y.priceValue);
}
