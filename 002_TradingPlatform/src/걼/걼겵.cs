/*
 * Base for chart tool buttons. It holds text, font, alignment and height, and computes its
 * rectangle lazily. Changing Text or Alignment sets needsMeasure. UpdateClientRectangle remeasures
 * the text width only then, and otherwise rebuilds the rectangle only when the anchor point
 * differs. The drawing entry only updates the rectangle, and subclasses paint after calling it.
 * CheckMouseButton accepts only the left button.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace 걼
{
    /// <summary>
    /// Represents the closest basic implementation of tool button
    /// </summary>
    internal class 걼겵
    {
        private string text;

        public global::TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment Alignment
        {
            get => alignment;
            set
            {
                alignment = value;
                needsMeasure = true;
            }
        }

        /// <summary>
        /// Starts true so the first update measures the text.
        /// </summary>
        private bool needsMeasure = true;

        private global::TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment alignment;

        private int height = 18;

        public int Height
        {
            get => height;
            set => height = value;
        }

        public virtual string Text
        {
            get => text;
            set
            {
                // Setting an equal non-empty text does nothing. When the current text is null or
                // empty, the value is always taken and a remeasure is queued.
                if (!string.IsNullOrEmpty(text) && text.Equals(value))
                    return;

                text = value;
                needsMeasure = true;
            }
        }

        private Font font;

        /// <summary>
        /// Gets or sets font of this.
        /// </summary>
        public Font Font
        {
            get => font;
            set => font = value;
        }

        private Rectangle clientRectangle;

        /// <summary>
        /// Gets or sets client rectangle.
        /// </summary>
        public Rectangle ClientRectangle
        {
            get => clientRectangle;
            set => clientRectangle = value;
        }

        /// <summary>
        /// Recalculates client rectangle of this using passed parameters.
        /// </summary>
        public virtual void UpdateClientRectangle(Graphics graphics, int x, int y)
        {
            // Compares against the stored location, which alignment may have shifted. For Right or
            // Center alignment, a repeated anchor then rebuilds the rectangle with the old width
            // instead of returning.
            if (ClientRectangle.Location.X.Equals(x) && ClientRectangle.Location.Y.Equals(y) && !needsMeasure)
                return;

            var w = ClientRectangle.Width;

            if (needsMeasure)
            {
                // Text width plus 10 px padding. Example: 42.6 px → 52.
                w = (int)graphics.MeasureString(Text, Font).Width + 10;
                needsMeasure = false;
            }

            // Right treats x as the right edge: x = 300 and w = 52 give 248. Center adds half the
            // width: 300 → 326. Other alignments keep x.
            switch (Alignment)
            {
                case global::TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment.Right:
                    x -= w;
                    break;
                case global::TradingPlatform.PresentationLayer.Plugins.NativeHorizontalAlignment.Center:
                    x += w / 2;
                    break;
            }

            // Height comes from Height, 18 by default.
            ClientRectangle = new Rectangle(new Point(x, y), new Size(w, Height));
        }

        /// <summary>
        /// Reloads theme.
        /// </summary>
        public virtual void 겅()
        {
        }

        /// <summary>
        /// Recalculates client rectangle and draws using arguments.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public virtual void 겅(Graphics graphics, int x, int y)
        {
            UpdateClientRectangle(graphics, x, y);
        }

        protected virtual bool CheckMouseButton(ChartMouseNativeEventArgs a)
        {
            // Any non-left button is marked handled and rejected, so callers stop processing the
            // event.
            if (a.Button != NativeMouseButtons.Left)
            {
                a.Handled = true;

                return false;
            }

            return true;
        }
    }
}
