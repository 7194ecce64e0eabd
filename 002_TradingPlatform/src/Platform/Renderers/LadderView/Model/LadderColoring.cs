using System.Drawing;

namespace Platform.Renderers.LadderView.Model
{
    /// <summary>
    /// Colouring of the market depth ladder's rows by depth level: the best level of a side takes
    /// the first style, the next level the second one and so on; deeper levels keep the last.
    /// </summary>
    public class LadderColoring
    {
        /// <summary>
        /// Colours of the rows of one depth level.
        /// </summary>
        public class LevelStyle
        {
            public Color BackColor { get; set; }

            public Color FontColor { get; set; }

            /// <summary>
            /// Line drawn under each row of the level.
            /// </summary>
            public Pen SeparatorPen { get; set; }

            /// <summary>
            /// Smallest size a level needs to get this style.
            /// </summary>
            public double MinSize { get; set; }
        }
    }
}
