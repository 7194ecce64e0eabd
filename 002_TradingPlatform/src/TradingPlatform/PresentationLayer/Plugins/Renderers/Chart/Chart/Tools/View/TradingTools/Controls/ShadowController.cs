/*
 * Draws a backdrop behind a control: when visible, Draw grows the given rectangle by 5 pixels on
 * every side (the PADDING amount), passes it to a helper, then fills it with the brush.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
  public class ShadowController
  {
    public const int PADDING = 5;
    private bool isVisible = true;

    public bool IsVisible
    {
      get
      {
        return this.isVisible;
      }
      set
      {
        this.isVisible = value;
      }
    }

    public void Draw(Graphics gr, Brush brush, Rectangle rectangle)
    {
      if (!this.IsVisible)
        return;
      // Rectangle is a struct passed by value, so inflating it here leaves the caller's copy
      // alone; a 100x20 rectangle at (10,10) becomes 110x30 at (5,5).
      rectangle.Inflate(5, 5);
      global::걼.걼걽.겅(gr, rectangle, 3, string.Empty, brush, Color.Empty, null);
      gr.FillRectangle(brush, rectangle);
    }
  }
}
