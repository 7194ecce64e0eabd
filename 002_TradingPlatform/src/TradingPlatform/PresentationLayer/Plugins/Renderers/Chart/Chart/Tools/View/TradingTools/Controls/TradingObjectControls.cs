namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.PresentationLayer;
    using TradingPlatform.PresentationLayer.Renderers;
    using TradingPlatform.PresentationLayer.Renderers.Chart;
    using TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls;

    /// <summary>
    /// Represents a class that draw rectangle with background, border and text inside
    /// </summary>
    public class TextRectangleController : MouseProcessingObject
    {
        #region Consts

        /// <summary>
        /// Corner radius of rectangle
        /// </summary>
        protected const int CornerRadius = 3;

        /// <summary>
        /// Height of rectangle
        /// </summary>
        public const int HEIGHT = 17;

        /// <summary>
        /// Default vertical margin for text inside
        /// </summary>
        private const int DefaultTextMargin = 6;
        #endregion Consts

        #region Text size

        private Size textSize;

        #endregion Text size

        #region Fields

        private StringFormat textFormat;
        private RectangleEdgeFilter edgeFilter;

        // offset from default center position of text
        private int textXCorrection;
        private int textYCorrection;
        private Pen borderPen;
        private Pen borderPenHover;
        private Brush backBrush;
        private Brush backBrushHover;
        private Brush textBrush;
        private Brush textBrushHover;
        private Font font;
        private string text;
        private bool isHovered;
        private bool drawTextOnHover;
        #endregion Fields

        #region Properties
        #region Styles

        /// <summary>
        /// Gets or sets string format for drawing text inside
        /// </summary>
        public StringFormat stringFormat
        {
            get => textFormat;
            set => textFormat = value;
        }

        /// <summary>
        /// Gets or sets edge filter (sides of rectangle that will not be ounding
        /// </summary>
        public RectangleEdgeFilter EdgeFilter
        {
            get => edgeFilter;
            set => edgeFilter = value;
        }

        /// <summary>
        /// Displacement value for text
        /// </summary>
        public int TextXCorrection
        {
            get => textXCorrection;
            set => textXCorrection = value;
        }

        /// <summary>
        /// Displacement value for text
        /// </summary>
        public int TextYCorrection
        {
            get => textYCorrection;
            set => textYCorrection = value;
        }

        /// <summary>
        /// Gets or sets pen for border 
        /// </summary>
        public Pen BorderPen
        {
            get => borderPen;
            set => borderPen = value;
        }

        /// <summary>
        /// Gets or sets hovered border pen
        /// </summary>
        public Pen BorderPenHover
        {
            get => borderPenHover;
            set => borderPenHover = value;
        }

        /// <summary>
        /// Gets or sets brush for background
        /// </summary>
        public Brush BackBrush
        {
            get => backBrush; 
            set => backBrush = value;
        }

        /// <summary>
        /// Gets or sets hovered background brush
        /// </summary>
        public Brush BackBrushHover
        {
            get => backBrushHover;
            set => backBrushHover = value;
        }

        /// <summary>
        /// Gets or sets brush for text
        /// </summary>
        public Brush TextBrush
        {
            get => textBrush;
            set => textBrush = value;
        }

        /// <summary>
        /// Gets or sets hovered  text brush
        /// </summary>
        public Brush TextBrushHover
        {
            get => textBrushHover; 
            set => textBrushHover = value;
        }

        /// <summary>
        /// Gets or sets font for text
        /// </summary>
        public Font Font
        {
            get => font; 
            set => font = value;
        }

        /// <summary>
        /// Gets or sets text inside
        /// </summary>
        public string Text
        {
            get => text; 
            set => text = value;
        }
        #endregion Styles

        /// <summary>
        /// Gets or sets whether or not this rectangle is hovered by mouse
        /// </summary>
        public virtual bool IsHovered
        {
            get => isHovered; 
            set => isHovered = value;
        }

        /// <summary>
        /// Gets or sets the flag that shows whether text will be drawn only when hovered
        /// </summary>
        public bool DrawTextOnHover
        {
            get => drawTextOnHover; 
            set => drawTextOnHover = value;
        }

        /// <summary>
        /// Gets or sets whether or not this controller will be drawn
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value;}
        }

        /// <summary>
        /// Gets or sets rectangle location on the screen
        /// </summary>
        public virtual Point Location
        {
            // Location reads from Rectangle but writes to the rectangle field; assigning Location
            // moves the rectangle without changing its size.
            get => Rectangle.Location;
            set => rectangle.Location = value;
        }
        #endregion Properties

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRectangleController"/> class
        /// </summary>
        public TextRectangleController()
            : this(default(Point))
        { }

        /// <summary>
        /// Controllers are visible until IsVisible is cleared; Draw returns early while it is
        /// false.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRectangleController"/> class
        /// </summary>
        /// <param name="location">rectangle's location</param>
        public TextRectangleController(Point location)
        {
            // Width starts at zero and is set on each draw from the text; height is fixed at
            // HEIGHT.
            Rectangle = new Rectangle(location, new Size(0, HEIGHT));
            // Centred on both axes so the correction offsets move text away from the middle of the
            // rectangle.
            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            EdgeFilter = RectangleEdgeFilter.None;
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Draws rectangle
        /// </summary>
        /// <param name="gr">Graphics</param>
        public virtual void Draw(Graphics gr)
        {
            Draw(gr, BackBrush, BackBrushHover, BorderPen, BorderPenHover, TextBrush, TextBrushHover, Font);
        }

        /// <summary>
        /// Draws rectangle
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <param name="backBrush">background brush</param>
        /// <param name="borderPen">border pen</param>
        /// <param name="textBrush">text brush</param>
        /// <param name="font">font</param>
        public virtual void Draw(Graphics gr, Brush backBrush, Pen borderPen, Brush textBrush, Font font = null)
        {
            Draw(gr, backBrush, backBrush, borderPen, borderPen, textBrush, textBrush, font);
        }

        /// <summary>
        /// Draws rectangle
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <param name="backBrush">normal back brush</param>
        /// <param name="backHoverBrush">hover back brush</param>
        /// <param name="borderPen">normal border pen</param>
        /// <param name="borderHoverPen">hover border pen</param>
        /// <param name="textBrush">normal text brush</param>
        /// <param name="textHoverBrush">hover text brush</param>
        /// <param name="font">font</param>
        public virtual void Draw(Graphics gr, Brush backBrush, Brush backHoverBrush, Pen borderPen, Pen borderHoverPen, Brush textBrush, Brush textHoverBrush, Font font = null)
        {
            if (!IsVisible)
                return;
            // A font passed to Draw wins over the Font property; null falls back to the property.
            Font actualFont = font != null ? font : Font;
            Brush inToUseTextBrush = IsHovered ? textHoverBrush : textBrush;
            Brush inToUseBackBrush = IsHovered ? backHoverBrush : backBrush;
            Pen inToUseborderPen = IsHovered ? borderHoverPen : borderPen;
            // With no border pen for the current state, the border takes the background brush so
            // the outline matches the fill instead of leaving a gap.
            if (inToUseborderPen == null)
                inToUseborderPen = new Pen(inToUseBackBrush);

            // Text is measured before the width is set because the width is derived from the
            // measured text on every draw.
            UpdateTextSize(gr, actualFont);
            // Width follows the text each draw, so changing Text or Font resizes the button on the
            // next paint. A text 20 pixels wide gives a rectangle 26 pixels wide.
            rectangle.Width = CalculateWidth(gr);

            // Rectangle is a struct, so this copy can be shifted by the corrections without moving
            // the drawn background.
            Rectangle textRectangle = Rectangle;
            textRectangle.Y += TextYCorrection;
            textRectangle.X += TextXCorrection;
            // The corner radius, edge filter and format are passed on; edges named in EdgeFilter
            // are drawn square, so adjoining buttons can share a flat side.
            global::걼.걼걽.겅(gr, Rectangle, CornerRadius, j.ll.걁(), inToUseBackBrush, Color.Empty, inToUseborderPen, false, stringFormat, null, EdgeFilter, Point.Empty, 2, 0);

            // With DrawTextOnHover set, the text appears only while the mouse is over the
            // rectangle; otherwise it is always drawn.
            if (DrawTextOnHover)
            {
                if (IsHovered)
                    gr.DrawString(Text, actualFont, inToUseTextBrush, textRectangle, stringFormat);
            }
            else
            {
                gr.DrawString(Text, actualFont, inToUseTextBrush, textRectangle, stringFormat);
            }
        }

        /// <summary>
        /// Calculates rectangle's width
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <returns>Rectangle's width</returns>
        protected virtual int CalculateWidth(Graphics gr)
        {
            // Adds DefaultTextMargin to the measured text width, so an empty text still yields a
            // width of 6.
            return textSize.Width + DefaultTextMargin;
        }

        /// <summary>
        /// Updates text size
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <param name="font">Font</param>
        protected void UpdateTextSize(Graphics gr, Font font)
        {
            // Size.Round rounds the floating measurement to whole pixels; the result feeds
            // CalculateWidth.
            textSize = Size.Round(gr.MeasureString(Text, font));
        }
        #endregion Methods
    }
}

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    using System.Collections.Generic;
    using System.Drawing;

    using TradingPlatform.PresentationLayer.Renderers;

    /// <summary>
    /// Represents a button controller colored by buy or sell side
    /// </summary>
    public class TradingButtonController : TradingTextRectangle
    {
        #region Properties
        /// <summary>
        /// Gets or sets rectangle's edge filter
        /// </summary>
        public RectangleEdgeFilter EdgeFilter
        {
            // Edge filter lives on the inner text rectangle, so this forwards to it rather than
            // storing its own value.
            get { return textRectangle.EdgeFilter; }
            set { textRectangle.EdgeFilter = value; }
        }
        #endregion Properties

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="TradingButtonController"/> class
        /// </summary>
        /// <param name="isBuy">Is this rectangle should visualize buy price</param>
        public TradingButtonController(bool isBuy)
            : base(isBuy)
        {
        }
        #endregion Construction

        protected override void Inintialize()
        {
            // Called from the base to create the inner rectangle, which gives this button the
            // ButtonController drawing.
            textRectangle = new TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls.ButtonController();
        }
    }
}

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    using System.Collections.Generic;
    using System.Drawing;

    using TradingPlatform.PresentationLayer.Renderers;
    using TradingPlatform.PresentationLayer.Renderers.Chart;

    /// <summary>
    /// Represents a base controller for trading tool
    /// </summary>
    public abstract class TradingObjectControl : CollapsibleTradingObject
    {
        #region Fields

        /// <summary>
        /// Controller that visualize glyph button of Algorithm
        /// </summary>
        protected TradingButtonController glyphController;

        /// <summary>
        /// Controller that visualize Close button 
        /// </summary>
        protected TradingButtonController closeGlyphController;

        /// <summary>
        /// Controller that visualize Stop-Loss price preview
        /// </summary>
        protected SlTPPreviewController slPreviewController;

        /// <summary>
        /// Controller that visualize Take Profit price preview
        /// </summary>
        protected SlTPPreviewController tpPreviewController;

        private bool isSlCaptureMouse;

        private bool isTpCaptureMouse;

        private bool isBuy;

        private double currentSlPrice = -1;

        private double currentTpPrice = -1;

        /// <summary>
        /// trading tool style
        /// </summary>
        protected readonly TradingToolBaseStyle tradingToolStyle;

        /// <summary>
        /// Sl, Tp preview style
        /// </summary>
        protected readonly SlTpTradingToolStyle slTpTradingToolStyle;
        #endregion Fields

        #region Properties
        #region Abstract Properties
        /// <summary>
        /// Sl line preview enables
        /// </summary>
        protected abstract bool AllowSL { get; }

        /// <summary>
        /// Flag who shows what TP line setup enabled
        /// </summary>
        protected abstract bool AllowTP { get; }

        /// <summary>
        /// Gets order Take Profit status (Ordered or not)
        /// </summary>
        public abstract bool AlreadyHasTp { get; }

        /// <summary>
        /// Gets order Stop Loss status (Is ordered or not)
        /// </summary>
        public abstract bool AlreadyHasSl { get; }
        #endregion

        /// <summary>
        /// Sets description lines of the trading tool
        /// </summary>
        /// <param name="description">description lines</param>
        public abstract void SetDescription(List<string> description);

        /// <summary>
        /// Gets controller's rectangle area
        /// </summary>
        public override Rectangle Rectangle
        {
            get
            {
                // Width spans from the glyph button to the price label when it is shown, otherwise
                // to the close button.
                int width = tradingToolStyle.ShowPriceLabel ? priceController.Rectangle.Right - glyphController.Rectangle.Left : closeGlyphController.Rectangle.Right - glyphController.Rectangle.Left;

                // Expanded tools reserve room for each preview that can still be added, plus a 5
                // pixel gap each. A 40 pixel base with two 30 pixel previews gives 110.
                if (!IsCollapsed)
                {
                    width += (!AlreadyHasTp && AllowTP) ? tpPreviewController.CollpasedWidth + 5 : 0;
                    width += (!AlreadyHasSl && AllowSL) ? slPreviewController.CollpasedWidth + 5 : 0;
                }
                // Height is always the shared HEIGHT of 17, whatever the children measure.
                return new Rectangle(glyphController.Location, new Size(width, TextRectangleController.HEIGHT));
            }
            set
            {
                // The getter computes the area from children, so a value set here is kept by the
                // base but not read back by this getter.
                base.Rectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not this controller is collapsed
        /// </summary>
        public override bool IsCollapsed
        {
            get { return base.IsCollapsed; }
            set
            {
                base.IsCollapsed = value;
                // Close button shows only while expanded.
                closeGlyphController.IsVisible = !value;
            }
        }

        /// <summary>
        /// Gets or sets the flag that shows whether or not Sl preview is collapsed
        /// </summary>
        public bool IsSlCollapsed
        {
            get { return slPreviewController.IsCollapsed; }
            set { slPreviewController.IsCollapsed = value; }
        }

        /// <summary>
        /// Gets or sets the flag that shows whether or not Tp prewview is collapsed
        /// </summary>
        public bool IsTpCollapsed
        {
            get { return tpPreviewController.IsCollapsed; }
            set { tpPreviewController.IsCollapsed = value; }
        }

        /// <summary>
        /// Gets or sets whether or not SL preview is hovered
        /// </summary>
        public bool IsSlHovered
        {
            get => slPreviewController.IsHover;
            set => slPreviewController.IsHover = value;
        }

        /// <summary>
        /// Gets or sets whether or not TP preview is hovered
        /// </summary>
        public bool IsTpHovered
        {
            get => tpPreviewController.IsHover;
            set => tpPreviewController.IsHover = value;
        }

        /// <summary>
        /// Gets or sets whether or not Sl capture the mouse event
        /// </summary>
        public bool IsSlCaptureMouse
        {
            get => isSlCaptureMouse;

            protected set => isSlCaptureMouse = value;
        }

        /// <summary>
        /// Gets or sets whether or not Tp capture the mouse event
        /// </summary>
        public bool IsTpCaptureMouse
        {
            get => isTpCaptureMouse;

            protected set => isTpCaptureMouse = value;
        }

        /// <summary>
        /// Gets or sets current Sl price
        /// </summary>
        public double CurrentSLPrice
        {
            get => currentSlPrice;

            set => currentSlPrice = value;
        }

        /// <summary>
        /// Gets or sets current Tp price
        /// </summary>
        public double CurrentTPPrice
        {
            get => currentTpPrice;

            set => currentTpPrice = value;
        }

        /// <summary>
        /// Gets or sets whether or not this tool visualizes the Buy side
        /// </summary>
        public virtual bool IsBuy
        {
            get => isBuy;
            set
            {
                if (isBuy == value)
                    return;
                // Buy side is pushed to both buttons, and their IsBuy setters reload theme
                // colours; equal values return early to skip that reload.
                isBuy = glyphController.IsBuy = closeGlyphController.IsBuy = value;
            }
        }
        #endregion Properties

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="TradingObjectControl"/> class
        /// </summary>
        /// <param name="tradingToolStyle">trading tool rendering style</param>
        /// <param name="slTpTradingToolStyle">Sl Tp trading tool rendering style</param>
        public TradingObjectControl(TradingToolBaseStyle tradingToolStyle, SlTpTradingToolStyle slTpTradingToolStyle)
        {
            this.tradingToolStyle = tradingToolStyle;
            this.slTpTradingToolStyle = slTpTradingToolStyle;

            // isBuy is still false here, so both buttons start with sell colours until IsBuy is
            // set.
            glyphController = new TradingButtonController(isBuy);
            closeGlyphController = new TradingButtonController(isBuy);
            priceController = new InfoRectangleController();

            slPreviewController = new SlTPPreviewController(true, slTpTradingToolStyle);
            tpPreviewController = new SlTPPreviewController(false, slTpTradingToolStyle);
            IsHovered = false;

            // Called last so the previews already exist when their theme is applied.
            OnThemeChanged();
        }

        /// <summary>
        /// Initializes child controllers (buttons)
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Edges are set before the button styles so the glyph's left or full rounding matches
            // the collapsed state.
            UpdateGleyphButtonEdges();

            glyphController.Font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont12;
            glyphController.Text = Glyph;
            glyphController.TextXCorrection = 1;
            glyphController.TextYCorrection = 1;
            closeGlyphController.Font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10;
            closeGlyphController.Text = j.ll.걺거();
            // Close button is square on its right side only.
            closeGlyphController.EdgeFilter = RectangleEdgeFilter.TopRight | RectangleEdgeFilter.BottomRight;
            closeGlyphController.TextXCorrection = 1;
            closeGlyphController.TextYCorrection = 1;
            // Close icon appears only on hover.
            closeGlyphController.DrawTextOnHover = true;
            priceController.EdgeFilter = RectangleEdgeFilter.All;
        }

        /// <summary>
        /// Updates glyph button's edges depending on whether or not this control and it childs are to display
        /// </summary>
        protected override void UpdateGleyphButtonEdges()
        {
            if (IsCollapsed)
            {
                glyphController.EdgeFilter = RectangleEdgeFilter.All;
                return;
            }
            // When expanded, only the left corners of the glyph are rounded so it joins the next
            // element flush.
            glyphController.EdgeFilter = RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.BottomLeft;
        }
        #endregion Construction

        #region Methods
        /// <summary>
        /// Process mouse up movements
        /// </summary>
        public override void ProcessMouseUp()
        {
            // Capture is released before the base handles mouse up, so previews stop following the
            // pointer.
            IsSlCaptureMouse = false;
            IsTpCaptureMouse = false;
            base.ProcessMouseUp();
        }

        /// <summary>
        /// Subscribes child/self events
        /// </summary>
        protected virtual void SubscribeEvents()
        {
            glyphController.OnMouseDown += GlyphButton_OnClick;
            closeGlyphController.OnMouseDown += CloseGlyphButton_OnClick;
        }

        /// <summary>
        /// Draws the background of button, borders and text inside
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <param name="window">Window</param>
        public virtual void Draw(Graphics gr, ChartWindow window)
        {
            if (!IsCollapsed)
            {
                // Line runs from the close button's vertical middle, one pixel lower, to the
                // window's right edge.
                if (tradingToolStyle.ShowPriceLine)
                    gr.DrawLine(IsBuy ? tradingToolStyle.BuyPriceLinePen : tradingToolStyle.SellPriceLinePen,
                        new Point(closeGlyphController.Rectangle.Left, closeGlyphController.Rectangle.Top + (closeGlyphController.Rectangle.Height / 2) + 1),
                        new Point(window.ClientRectangle.Right, closeGlyphController.Rectangle.Top + (closeGlyphController.Rectangle.Height / 2) + 1));
            }
        }

        /// <summary>
        /// Processes Move events
        /// </summary>
        /// <param name="yCoord">y mouse coord</param>
        protected void ProcessSlTpMoving(int yCoord)
        {
            // A price of -1 means no SL price is set, so the preview stays collapsed even while
            // the mouse is captured.
            if (CurrentSLPrice != -1 && IsSlCaptureMouse)
            {
                slPreviewController.IsCollapsed = false;
                // Subtracting 8 centres the preview about the pointer. With the mouse at y 200 the
                // preview top is at 192.
                slPreviewController.Location = new Point(slPreviewController.Location.X, yCoord - 8);
            }
            else
            {
                slPreviewController.IsCollapsed = true;
            }

            // Same rule as the SL preview: -1 means no TP price is set.
            if (CurrentTPPrice != -1 && IsTpCaptureMouse)
            {
                tpPreviewController.IsCollapsed = false;
                tpPreviewController.Location = new Point(tpPreviewController.Location.X, yCoord - 8);
            }
            else
            {
                tpPreviewController.IsCollapsed = true;
            }
        }

        /// <summary>
        /// User theme changed
        /// </summary>
        public override void OnThemeChanged()
        {
            // Base theme is applied first, then the previews.
            base.OnThemeChanged();
            slPreviewController.OnThemeChanged();
            tpPreviewController.OnThemeChanged();
        }

        /// <summary>
        /// Collapse SlTp preview
        /// </summary>
        public void CollapseSlTp()
        {
            slPreviewController.IsCollapsed = true;
            tpPreviewController.IsCollapsed = true;
        }

        /// <summary>
        /// Updates visibility status of child
        /// </summary>
        protected override void UpdateControlsVisibility()
        {
            base.UpdateControlsVisibility();
            // Previews follow the tool's collapsed state.
            slPreviewController.IsVisible = tpPreviewController.IsVisible = !IsCollapsed;
        }
        #endregion Methods
    }
}

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    using System.Drawing;

    using TradingPlatform.PresentationLayer.Renderers;

    /// <summary>
    /// Represents a base controller for temporary trading tool. 
    /// This controller includes MainRectangle (MainTextRectangle + Price label) with glyph button.  
    /// </summary>
    public class TradingTextRectangle: InfoRectangleController
    {
        private bool isBuy;

        /// <summary>
        /// Gets or sets whether or not this rectangle visualizes the Buy price
        /// </summary>
        public bool IsBuy
        {
            get => isBuy;
            set
            {
                isBuy = value;
                // Each assignment rebuilds all brushes and pens from the current theme, even when
                // the value is unchanged.
                OnThemeChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether or not rectangle is hovered
        /// </summary>
        public bool IsHovered
        {
            get => textRectangle.IsHovered;
            set => textRectangle.IsHovered = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TradingTextRectangle"/> class
        /// </summary>
        public TradingTextRectangle(bool IsBuy)
        {
            // Setting through the property applies the side's colours during construction.
            this.IsBuy = IsBuy;
        }

        /// <summary>
        /// Recalculates the rendering style depending on selected theme color
        /// </summary>
        public override void OnThemeChanged()
        {
            // Text uses the secondary back colour in both states; only background and border
            // change on hover.
            if (IsBuy)
            {
                textRectangle.BackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.BuyColor);
                textRectangle.BackBrushHover = new SolidBrush(TradingPlatform.PresentationLayer.Renderers.ThemeManager.Instance.CurrentTheme.BuyColorHover);
                textRectangle.BorderPen = new Pen(ThemeManager.Instance.CurrentTheme.BuyColor);
                textRectangle.BorderPenHover = new Pen(ThemeManager.Instance.CurrentTheme.BuyColorHover);
                textRectangle.TextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
                textRectangle.TextBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            }
            else
            {
                textRectangle.BackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColor);
                textRectangle.BackBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.SellColorHover);
                textRectangle.BorderPen = new Pen(ThemeManager.Instance.CurrentTheme.SellColor);
                textRectangle.BorderPenHover = new Pen(ThemeManager.Instance.CurrentTheme.SellColorHover);
                textRectangle.TextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
                textRectangle.TextBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            }
        }
    }
}

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    using System.Drawing;

    using TradingPlatform.PresentationLayer.Renderers;

    /// <summary>
    /// Represents a class that represents controller that have a toggle state (like chechbox)
    /// </summary>
    internal class ToggleButtonController : TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls.ButtonController
    {
        private bool isToggle;
        #region Properties

        /// <summary>
        /// Gets or sets the flag is this rectangle in toggle state
        /// </summary>
        public bool IsToggle
        {
            get => isToggle;

            set => isToggle = value;
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleButtonController"/> class
        /// </summary>
        public ToggleButtonController()
            : base()
        {
            SetDefaultStyle();
            TextYCorrection = 1;
            EdgeFilter = RectangleEdgeFilter.None;
            Font = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10;
            Text = j.ll.걪걔();
        }
        #endregion  Constructors

        #region Methods

        /// <summary>
        /// Draws rectangle
        /// </summary>
        /// <param name="gr">Graphics</param>
        /// <param name="backBrush">normal back brush</param>
        /// <param name="backHoverBrush">hover back brush</param>
        /// <param name="borderPen">normal border pen</param>
        /// <param name="borderHoverPen">hover border pen</param>
        /// <param name="textBrush">normal text brush</param>
        /// <param name="textHoverBrush">hover text brush</param>
        /// <param name="font">font</param>
        public override void Draw(Graphics gr, Brush backBrush, Brush backHoverBrush, Pen borderPen, Pen borderHoverPen, Brush textBrush, Brush textHoverBrush, Font font = null)
        {
            if (!IsVisible)
                return;
            // Colours are picked by hover state before drawing, as in the base Draw.
            Brush inToUseBackBrush = IsHovered ? backHoverBrush : backBrush;
            Pen inToUseborderPen = IsHovered ? borderHoverPen : borderPen;
            Brush inToUseTextBrush = IsHovered ? textHoverBrush : textBrush;

            Font actualFont = font != null ? font : Font;
            UpdateTextSize(gr, actualFont);
            rectangle.Width = CalculateWidth(gr);

            Rectangle textRectangle = Rectangle;
            textRectangle.Y += TextYCorrection;
            textRectangle.X += TextXCorrection;
            global::걼.걼걽.겅(gr, Rectangle, CornerRadius, j.ll.걁(), inToUseBackBrush, Color.Empty, inToUseborderPen, false, stringFormat, null, EdgeFilter, Point.Empty, 2, 0);
            // The check mark box sits 2 pixels inside the button on each side, plus one extra
            // pixel off the width. A 26 by 17 button gives a 21 by 13 box.
            Rectangle checkBoxRectangle = Rectangle;
            checkBoxRectangle.Inflate(-2, -2);
            --checkBoxRectangle.Width;
            // When toggled, a filled box is drawn in the text colour and the text then takes the
            // background colour, inverting the look.
            if (IsToggle)
            {
                global::걼.걼걽.겅(gr, checkBoxRectangle, 2, string.Empty, inToUseTextBrush, Color.Empty, new Pen(inToUseTextBrush), false, null, null, false, false, 2);
                inToUseTextBrush = IsHovered ? backHoverBrush : backBrush;
            }
            // Text is drawn last so it lies over the toggle box.
            gr.DrawString(Text, font != null ? font : Font, inToUseTextBrush, textRectangle, stringFormat);
        }
        #endregion Methods

        /// <summary>
        /// Default colours; both border pens are built from the normal back brush, so the border
        /// does not change on hover.
        /// </summary>
        public void SetDefaultStyle()
        {
            BackBrush = new SolidBrush(Color.FromArgb(7, 130, 160));
            BackBrushHover = new SolidBrush(Color.FromArgb(110, 222, 250));
            TextBrush = new SolidBrush(Color.FromArgb(19, 30, 40));
            TextBrushHover = new SolidBrush(Color.FromArgb(19, 30, 40));
            BorderPen = new Pen(BackBrush);
            BorderPenHover = new Pen(BackBrush);
        }
    }
}
