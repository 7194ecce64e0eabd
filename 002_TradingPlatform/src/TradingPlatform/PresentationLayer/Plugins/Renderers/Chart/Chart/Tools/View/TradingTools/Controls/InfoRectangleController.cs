/*
 * Wraps one TextRectangleController and exposes it as a mouse-processing object, forwarding
 * location, rectangle, text, font, visibility, hover, alignment and text offsets straight to it.
 * The constructor builds the inner rectangle, subscribes to its mouse events and applies theme
 * brushes, in that order. Mouse down, move and up on the inner rectangle are raised again as this
 * object's own events. Drawing and hit tests also pass through, with mouse down limited to a
 * visible label.
 */
using System;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    public class InfoRectangleController : MouseProcessingObject
    {
        /// <summary>
        /// Inner rectangle that holds all state; it is created by the overridable Inintialize, and
        /// every property below reads and writes through it.
        /// </summary>
        protected TextRectangleController textRectangle;
        public Point Location
        {
            get => textRectangle.Location;
            set => textRectangle.Location = value;
        }
        public override Rectangle Rectangle 
        { 
            get => textRectangle.Rectangle;
            set => textRectangle.Rectangle = value;
        }
        public string Text 
        { 
            get => textRectangle.Text; 
            set => textRectangle.Text = value; 
        }
        public Font Font 
        { 
            get => textRectangle.Font; 
            set => textRectangle.Font = value; 
        }
        public bool IsVisible
        {
            get => textRectangle.IsVisible;
            set => textRectangle.IsVisible = value;
        }
        public bool IsHovered
        {
            get => textRectangle.IsHovered;
            set => textRectangle.IsHovered = value;
        }
        public StringAlignment TextAlignment
        {
            // This changes the inner rectangle's own stringFormat, so it affects every later draw
            // of that rectangle.
            get => textRectangle.stringFormat.Alignment; 
            set => textRectangle.stringFormat.Alignment = value;
        }
        public bool DrawTextOnHover
        {
            get => textRectangle.DrawTextOnHover;
            set => textRectangle.DrawTextOnHover = value;
        }
        public RectangleEdgeFilter EdgeFilter
        {
            get => textRectangle.EdgeFilter;
            set => textRectangle.EdgeFilter = value;
        }

        public InfoRectangleController()
        {
            // The order matters: the inner rectangle must exist before events are attached and
            // before OnThemeChanged sets its brushes. These virtual calls run a subclass's
            // overrides before the subclass constructor body runs.
            Inintialize();
            SubscribeEvents();
            OnThemeChanged();
        }

        protected virtual void Inintialize()
        {
            textRectangle = new TextRectangleController();
        }

        public int TextXCorrection
        {
            get => textRectangle.TextXCorrection;
            set => textRectangle.TextXCorrection = value;
        }
        public int TextYCorrection
        {
            get => textRectangle.TextYCorrection;
            set => textRectangle.TextYCorrection = value;
        }

        protected virtual void SubscribeEvents()
        {
            textRectangle.OnMouseDown += TextRectangle_OnMouseDown;
            textRectangle.OnMouseMoove += TextRectangle_OnMouseMove;
            textRectangle.OnMouseUp += TextRectangle_OnMouseUp;
        }

        public override bool CheckMouseDown(Point point)
        {
            // A hidden label never takes a mouse down, but CheckIsMouseIn below does not check
            // visibility.
            return IsVisible && textRectangle.CheckMouseDown(point);
        }
        public override bool CheckIsMouseIn(Point point)
        {
            return textRectangle.CheckIsMouseIn(point);
        }
        public override void ProcessMouseUp()
        {
            textRectangle.ProcessMouseUp();
        }

        public void Draw(Graphics gr, Brush backBrush, Brush backHoverBrush, Pen borderPen, Pen borderHoverPen, Brush textBrush, Brush textHoverBrush, Font font = null)
        {
            textRectangle.Draw(gr, backBrush, backHoverBrush, borderPen, borderHoverPen, textBrush, textHoverBrush, font);
        }
        public void Draw(Graphics gr, Brush backBrush, Pen borderPen, Brush textBrush, Font font = null)
        {
            textRectangle.Draw(gr, backBrush, borderPen, textBrush, font);
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            // The normal and hover brushes get the same theme colours, and each theme change
            // creates new brush objects.
            textRectangle.BackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
            textRectangle.BackBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);
            textRectangle.TextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            textRectangle.TextBrushHover = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }
        private void TextRectangle_OnMouseDown(object sender, EventArgs e)
        {
            // These relays let listeners subscribe to the wrapper instead of the inner rectangle.
            InvokeMouseDown();
        }
        private void TextRectangle_OnMouseMove(object sender, EventArgs e)
        {
            InvokeOnMouseMoove();
        }
        private void TextRectangle_OnMouseUp(object sender, EventArgs e)
        {
            InvokeMouseUp();
        }
    }
}
