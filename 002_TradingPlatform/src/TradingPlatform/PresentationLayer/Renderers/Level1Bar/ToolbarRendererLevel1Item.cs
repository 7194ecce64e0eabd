/*
 * Draws a two-line toolbar item with a localized header in the top half of its client rectangle
 * and a value string in the bottom half. Width comes from the wider of the two measured strings,
 * and height comes from the parent toolbar's height minus its vertical padding. UpdateValue fills
 * the value by invoking the RequestValue delegate. Setting HeaderText re-runs Localize.
 * OnThemeChanged rebuilds both text brushes, and the constructor calls it so the brushes exist
 * before the first Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers.Toolbar;
using  j;

namespace TradingPlatform.PresentationLayer.Renderers.Level1Bar
{
  public class ToolbarRendererLevel1Item : ToolBarRendererBaseItem
  {
    private string valueText;
    private Font HedarFont;
    private Font ValueFont;
    private StringFormat StringFormat;
    private Brush HeaderFontBrush;
    protected Brush ValueFontBrush;
    private string HeaderLocalized;
    private string headerText;

    public string HeaderText
    {
      get => this.headerText;
      set
      {
        // An equal header skips re-localization. Setting null, or setting a value while the header
        // is still null, always re-localizes.
        if (this.headerText != null && value != null && this.headerText.Equals(value))
          return;
        this.headerText = value;
        this.Localize();
      }
    }


    public string ValueText
    {
      get => this.valueText;
      set => this.valueText = value;
    }

    private Func<string> valueProvider;

    /// <summary>
    /// Will be invoked at every UpdateValue method
    /// </summary>
    public Func<string> RequestValue
    {
      get => this.valueProvider;
      set => this.valueProvider = value;
    }

    private int paddingX = 30;

    public ToolbarRendererLevel1Item()
    {
      this.HedarFont = Fonts.UbuntuRegular10;
      this.ValueFont = Fonts.UbuntuBold12;
      this.StringFormat = new StringFormat()
      {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Near,
        FormatFlags = StringFormatFlags.NoWrap
      };
      this.OnThemeChanged();
    }

    public override void Draw(Graphics gr)
    {
      base.Draw(gr);
      Rectangle clientRectangle = this.ClientRectangle;
      // Halving the height leaves the top half for the header. layoutRectangle then starts at that
      // half's bottom. Example: Y 0 and height 40 put the header at 0 to 20 and the value at 20 to
      // 40.
      clientRectangle.Height /= 2;
      Rectangle layoutRectangle = new Rectangle()
      {
        X = this.ClientRectangle.X,
        Y = clientRectangle.Bottom,
        Height = this.ClientRectangle.Height / 2,
        Width = this.ClientRectangle.Width
      };
      // If localization gives null or empty, the raw header text is drawn instead.
      if (string.IsNullOrEmpty(this.HeaderLocalized))
        this.HeaderLocalized = this.HeaderText;
      gr.DrawString(this.HeaderLocalized, this.HedarFont, this.HeaderFontBrush, (RectangleF) clientRectangle, new StringFormat()
      {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Near,
        FormatFlags = StringFormatFlags.NoWrap
      });
      // LineAlignment Far keeps the value against the bottom edge of the lower half.
      gr.DrawString(this.ValueText, this.ValueFont, this.ValueFontBrush, (RectangleF) layoutRectangle, new StringFormat()
      {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Far,
        FormatFlags = StringFormatFlags.NoWrap
      });
    }

    public override void CalcClientRectangle(int x, int y, Graphics gr)
    {
      base.CalcClientRectangle(x, y, gr);
      this.ClientRectangle.X = x;
      this.ClientRectangle.Y = y;
      // The width is measured from HeaderText, not from HeaderLocalized. Each width gets a 5 pixel
      // margin, for example 62.7 becomes 62 plus 5, which is 67.
      int num1 = (int) gr.MeasureString(this.HeaderText, this.HedarFont).Width + 5;
      int num2 = (int) gr.MeasureString(this.ValueText, this.ValueFont).Width + 5;
      this.ClientRectangle.Width = Math.Max(num1, num2);
      // Height follows the parent toolbar, so the toolbar must be set before layout.
      this.ClientRectangle.Height = this.parentToolbar.Bounds.Height - (int) this.parentToolbar.Padding.Top - (int) this.parentToolbar.Padding.Bottom;
    }

    /// <summary>
    /// RequestValue must be assigned first, because invoking a null delegate throws
    /// NullReferenceException.
    /// </summary>
    public virtual void UpdateValue() => this.ValueText = this.RequestValue();

    public void Localize()
    {
      this.HeaderLocalized = loc._(this.HeaderText, null, ll.걳겈());
    }

    public override void OnThemeChanged()
    {
      base.OnThemeChanged();
      // New brushes are created on each theme change, so the text picks up the new theme's
      // secondary and primary text colors.
      this.HeaderFontBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
      this.ValueFontBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
    }
  }
}
