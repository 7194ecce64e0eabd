/*
 * Holds the shared scroll bar colours and the drawing routines for the track and thumb. The static
 * constructor subscribes to theme changes and loads the colours immediately, so every draw uses
 * the current theme: the middle back colour for the track, the secondary text colour for a normal
 * thumb and the primary text colour for any other state.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.ScrollBar
{
    internal static class ScrollBarStyle
    {
        private static Color backColor;
        private static Color thumbColor;
        private static Color activeThumbColor;
        /// <summary>
        /// A mutable static field read by callers, so a change affects every scroll bar.
        /// </summary>
        public static int ScrollWidth;

        static ScrollBarStyle()
        {
            backColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            ScrollWidth = 4;
            ThemeManager.Instance.ThemeChanged += OnThemeChanged;
            OnThemeChanged();
        }

        private static void OnThemeChanged()
        {
            thumbColor = ThemeManager.Instance.CurrentTheme.SecondaryTextColor;
            activeThumbColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            backColor = ThemeManager.Instance.CurrentTheme.MiddleBackColor;
        }

        /// <summary>
        /// The alpha replaces the theme colour's own alpha; 255 draws the track opaque.
        /// </summary>
        public static void DrawBackground(Graphics gr, Rectangle rect, int alpha = 255)
        {
            gr.FillRectangle(new SolidBrush(Color.FromArgb(alpha, backColor)), rect);
        }

        /// <summary>
        /// Any state other than Normal draws with the active colour, and alpha fades the thumb in
        /// the same way as the track.
        /// </summary>
        public static void DrawThumb(Graphics gr, Rectangle rect, ThumbState state, bool flag = true, int alpha = 255)
        {
            if (state == ThumbState.Normal)
            {
                global::걼.걼걽.겅(gr, rect, 7, string.Empty, new SolidBrush(Color.FromArgb(alpha, thumbColor)), Color.Empty, null, false, null, null, false, false, 2);
                return;
            }

            global::걼.걼걽.겅(gr, rect, 7, string.Empty, new SolidBrush(Color.FromArgb(alpha, activeThumbColor)), Color.Empty, null, false, null, null, false, false, 2);
        }

        /// <summary>
        /// The theme colours are used as they are, without an alpha override.
        /// </summary>
        public static void DrawThumb(Graphics gr, Rectangle rect, ThumbState state, bool flag = false)
        {
            if (state == ThumbState.Normal)
            {
                global::걼.걼걽.겅(gr, rect, 7, string.Empty, new SolidBrush(thumbColor), Color.Empty, null, false, null, null, false, false, 2);
                return;
            }

            global::걼.걼걽.겅(gr, rect, 7, string.Empty, new SolidBrush(activeThumbColor), Color.Empty, null, false, null, null, false, false, 2);
        }

        public enum ScrollElement
        {
            Track = 0,
            Thumb = 1,
            Arrow = 2
        }

        public enum ThumbState
        {
            Normal = 0,
            Hovered = 1
        }
    }
}
