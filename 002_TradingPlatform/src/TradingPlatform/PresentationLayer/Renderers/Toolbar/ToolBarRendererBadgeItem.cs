/*
 * Draws a short text on a filled, bordered box sized to the text. The box uses the theme's accent
 * text colour, and the text uses its primary background colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

internal class ToolBarRendererBadgeItem : ToolBarRendererBaseItem
{
    protected Brush fillBrush;
    protected Pen borderPen;   //rect
    Brush textBrush;
    Font font;
    string text;
    public string Text { get { return text;} set { text = value;} }

    const int DefaultWidth = 60;
    const int ItemHeight = 11;
    public override void CalcClientRectangle(int x, int y, Graphics gr)
    {
        // Theme resources are rebuilt before measuring, so the width uses the current font. The
        // box sits 2 pixels below y, is 11 pixels high and 5 wider than the text: text measuring
        // 20.6 gives width 25.
        OnThemeChanged();
        ClientRectangle.X = x;
        ClientRectangle.Y = y + 2;
        ClientRectangle.Width = (int)gr.MeasureString(Text, font).Width + 5;
        ClientRectangle.Height = ItemHeight;
    }
    public override void Draw(Graphics gr)
    {
        // The base draw runs even when the item is hidden; only the badge itself is skipped.
        base.Draw(gr);
        if (!Visible)
            return;

        걼.걼걽.겅(gr, ClientRectangle, 3, string.Empty, fillBrush, Color.Empty, borderPen, false, Utils.StringFormatCenterCenter, null, false, false, 2);
        gr.DrawString(Text, font, textBrush, ClientRectangle, Utils.StringFormatCenterCenter);
    }
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        // The old resources are disposed before being replaced, because this runs on every layout.
        fillBrush?.Dispose();
        borderPen?.Dispose();
        textBrush?.Dispose();
        font?.Dispose();
        fillBrush = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentTextColor);
        borderPen = new Pen(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.AccentTextColor);
        textBrush = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
        font = new("", 8f, FontStyle.Bold, GraphicsUnit.Pixel);
    }
}
