/*
 * Holds the per-cell display state read by the table renderer: the raw and formatted value, the
 * display rectangle, the font with a derived underlined copy, and fore/back colors with brushes
 * kept in sync. Recover colors let a cell return to its base colors after being recolored.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// Table cell
    /// </summary>
    public class TableCell
    {
        public bool Visible = true;
        public bool ReadOnly = true;

        public string FormattedValue;
        /// <summary>
        /// Cell Content 
        /// </summary>
        public object Value;
        public bool EmptyValue = true;

        /// <summary>
        /// Cell position
        /// </summary>
        public Rectangle DisplayRectangle;

        private Font font;

        /// <summary>
        /// Cell font
        /// </summary>
        public Font Font
        {
            get => font;
            set
            {
                font = value;
                // Every font assignment builds a matching underlined font, and assigning null
                // clears both.
                UnderlinedFont = value != null ? new Font(value, FontStyle.Underline) : null;
            }
        }
        private Font underlinedFont;
        public Font UnderlinedFont
        {
            get => underlinedFont;
            private set => underlinedFont = value;
        }

        /// <summary>
        /// Cell SF
        /// </summary>
        public StringFormat contentSF;

        public Color BackColor
        {
            get => backColor;
            set
            {
                // Assigning the same color returns early, so the brush is not recreated.
                // `Color.Empty` sets the brush to null, so callers must check it before painting.
                if (backColor == value) return;

                backColor = value;
                if (value == Color.Empty)
                {
                    BackColorBrush = null;
                    return;
                }

                BackColorBrush = new SolidBrush(value);
            }
        }
        /// <summary>
        /// These backing fields are public, and writing them directly skips the brush update done
        /// by the properties.
        /// </summary>
        public Color backColor = Color.Empty;
        public Color foreColor = Color.Empty;
        /// <summary>
        /// Цвет шрифта ячейки
        /// </summary>
        public Color ForeColor
        {
            get => foreColor;
            set
            {
                if (foreColor == value) return;

                foreColor = value;
                if (value == Color.Empty)
                {
                    ForeColorBrush = null;
                    return;
                }

                ForeColorBrush = new SolidBrush(value);
            }
        }
        public int LastColoring; // highlight id

        /// <summary>
        /// The setter applies the color through `ForeColor`, which refreshes the brush, and also
        /// stores it as the value to restore later.
        /// </summary>
        public Color ForeColorRecover
        {
            get => foreColorRecover;
            set
            {
                ForeColor = value;
                foreColorRecover = value;
            }
        }

        /// <summary>
        /// Цвет фона ячейки для сброса
        /// </summary>
        public Color BackColorRecover
        {
            get => backColorRecover;
            // This works like `ForeColorRecover`: it applies the color through `BackColor` and
            // remembers it for restoring.
            set
            {
                BackColor = value;
                backColorRecover = value;
            }
        }

        public SolidBrush BackColorBrush;

        public SolidBrush ForeColorBrush;

        /// <summary>
        /// Color cell recover
        /// </summary>
        private Color foreColorRecover = Color.Empty;
        private Color backColorRecover = Color.Empty;

        public bool ValueFittedInRectangle = true;

        public int ColoringOccured = -1;
        public TableEditingInfo QuickTableEditingInfo;
        public string ToolTip;
    }
}
