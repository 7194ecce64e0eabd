/*
 * Base for small owner-drawn chart buttons whose owner sets Bounds and Enabled and forwards mouse
 * input. ProcessMouseMove sets Pressed purely from a hit test of the cursor against Bounds, and
 * ProcessMouseDown raises Click only while Pressed is true. Draw fills the background, using a
 * shadow color while Pressed, and subclasses draw their glyph on top with ContentPen. Brushes and
 * pens come from the current theme and are rebuilt by ThemeChanged, which the constructor also
 * calls.
 */
using System;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal abstract class RendererButton
    {
        private const int TRANSPARENT_BACK_ALPHA = 127;

        private SolidBrush _backgroundColorBrush;
        private SolidBrush _backgroundShadowColorBrush;
        private Pen _buttonHoverPen;
        private Pen _buttonPressedPen;
        private Pen _buttonEnabledPen;

        /// <summary>
        /// True while the cursor is inside Bounds, whether or not a mouse button is held.
        /// </summary>
        public bool Pressed;
        public Rectangle Bounds;
        /// <summary>
        /// The pen depends on the state: enabled and not under the cursor uses the secondary text
        /// color, under the cursor uses the primary text color, and disabled uses a
        /// half-transparent disabled color.
        /// </summary>
        protected Pen ContentPen
        {
            get
            {
                if (Enabled)
                {
                    if (!Pressed)
                        return _buttonHoverPen;
                    else
                        return _buttonPressedPen;
                }
                else
                    return _buttonEnabledPen;
            }
        }

        public event Action Click;

        public bool Enabled = true;

        protected RendererButton()
        {
            ThemeChanged();
        }

        public virtual void Draw(Graphics gr)
        {
            // A disabled button gets no background, but subclasses still draw their glyph
            // afterwards with the faded pen.
            if (!Enabled)
                return;

            if (Pressed)
            {
                gr.FillRectangle(_backgroundShadowColorBrush, Bounds);
            }
            else
            {
                gr.FillRectangle(_backgroundColorBrush, Bounds);
            }
        }

        public virtual void ThemeChanged()
        {
            _backgroundColorBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            _backgroundShadowColorBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.MiddleBackColor);

            _buttonHoverPen = new Pen(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            _buttonEnabledPen = new Pen(Color.FromArgb(TRANSPARENT_BACK_ALPHA, ThemeManager.Instance.CurrentTheme.DisabledTextColor));
            _buttonPressedPen = new Pen(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }

        public void ProcessMouseMove(Point e)
        {
            Pressed = Bounds.Contains(e);
        }

        /// <summary>
        /// Does no hit test of its own; it relies on the last ProcessMouseMove.
        /// </summary>
        public void ProcessMouseDown()
        {
            if (Pressed)
                Click?.Invoke();
        }
    }
}
