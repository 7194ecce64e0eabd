// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Drawing;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// How a line is drawn (colour, style, width, whether at all) and which of these its editor offers.
    /// </summary>
    public class LineOptions : ICloneable
    {
        public Color Color { get; set; }

        public LineStyle LineStyle { get; set; }

        public int Width { get; set; } = 1;

        public bool Enabled { get; set; } = true;

        /// <summary>The editor shows a check box for Enabled (the callers that want none say so).</summary>
        public bool WithCheckBox { get; set; } = true;

        /// <summary>The editor shows the colour.</summary>
        public bool WithColor { get; set; } = true;

        /// <summary>The editor shows the width.</summary>
        public bool WithNumeric { get; set; } = true;

        /// <summary>The widest width the editor offers.</summary>
        public int MaximumWidth { get; set; } = 20;

        public object Clone() => this.MemberwiseClone();
    }
}
