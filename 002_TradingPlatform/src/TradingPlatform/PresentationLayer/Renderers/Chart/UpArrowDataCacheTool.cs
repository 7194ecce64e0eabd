/*
 * Defines an arrow-style note drawing that takes the current theme's buy color, has no text area,
 * and returns one constant marker string as its symbol code.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class UpArrowDataCacheTool : SymbolNoteDataCacheTool
{
    public const string UP_ARROW_MARKER_CODE = "꤁";

    public override DrawingType Type { get { return DrawingType.Custom26; } }

    public UpArrowDataCacheTool() : base()
    {
        Color = ThemeManager.Instance.CurrentTheme.BuyColor;
        IsTextAreaExist = false;
    }

    public override string SymbolCode
    {
        get
        {
            // Every instance returns the same constant marker.
            return UP_ARROW_MARKER_CODE;
        }
    }

    public override void ThemeChanged(bool applyToTable)
    {
        base.ThemeChanged(applyToTable);
        // The color is reapplied after the base handling, so the arrow follows the buy color of
        // the new theme.
        Color = ThemeManager.Instance.CurrentTheme.BuyColor;
    }
}
