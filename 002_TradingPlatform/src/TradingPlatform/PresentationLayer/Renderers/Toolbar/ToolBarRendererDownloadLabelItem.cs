/*
 * Shows a fixed-size label: a box filled and outlined in the theme's middle background colour,
 * with an image from the assembly's resources drawn inset inside it.
 */
using System.Drawing;
using System.Reflection;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar;

internal class ToolBarRendererDownloadLabelItem : ToolBarRendererBaseItem
{
    private Brush fillBrush;
    private Pen borderPen;
    static ToolBarRendererDownloadLabelItem()
    {
        // Runs once for all instances; if loading fails, the exception is swallowed and labelImage
        // stays null.
        try
        {
            var assembly = Assembly.GetExecutingAssembly();
            using var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".img.cdownloadlabel.png");
            // Copied, as a bitmap read from a stream needs the stream for its whole life.
            using var original = new Bitmap(stream);
            labelImage = new Bitmap(original);
        }
        catch { }
    }
    public override void CalcClientRectangle(int x, int y, Graphics gr)
    {
        // The theme brushes are rebuilt on every layout, and the size is fixed at 344 by 16
        // whatever the graphics.
        OnThemeChanged();
        ClientRectangle.X = x;
        ClientRectangle.Y = y;
        ClientRectangle.Width = 344;
        ClientRectangle.Height = 16;
    }
    public override void Draw(Graphics gr)
    {
        base.Draw(gr);
        if (!Visible)
            return;

        걼.걼걽.겅(gr, ClientRectangle, 3, string.Empty, fillBrush, Color.Empty, borderPen, false, TradingPlatform.BusinessLayer.Utils.Utils.StringFormatCenterCenter, null, false, false, 2);
        // The image is inset 4 pixels at the sides, 3 at the top and 2 at the bottom, which gives
        // 336 by 11 inside the 344 by 16 box.
        gr.DrawImage(labelImage, new Rectangle(ClientRectangle.X + 4, ClientRectangle.Y + 3, ClientRectangle.Width - 8, ClientRectangle.Height - 5));
    }
    private static Image labelImage;
    public override void OnThemeChanged()
    {
        base.OnThemeChanged();
        fillBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
        borderPen = new Pen(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
    }
}
