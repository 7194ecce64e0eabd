/*
 * Defines an arrow-style note drawing that takes the current theme's sell color, has no text area,
 * and returns one constant marker string as its symbol code.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class DownArrowDataCacheTool : SymbolNoteDataCacheTool
{
    public const string DOWN_ARROW_MARKER_CODE = "꤀";

    public override DrawingType Type { get { return DrawingType.Custom27; } }

    public DownArrowDataCacheTool() : base()
    {
        Color = ThemeManager.Instance.CurrentTheme.SellColor;
        IsTextAreaExist = false;
    }
    
    public override string SymbolCode
    {
        get
        {
            // Every instance returns the same constant marker.
            return DOWN_ARROW_MARKER_CODE;
        }
    }

    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        // The color is reapplied after the base handling, so the arrow follows the sell color of
        // whichever theme becomes current.
        Color = ThemeManager.Instance.CurrentTheme.SellColor;
    }
}
