using System;
using System.Drawing;

namespace CSharpAPI
{
    /// <summary>
    /// One threshold of a cluster colouring: when checked, values reaching Value are painted with
    /// LeftColor (sell side) and RightColor (buy side). The labels name the two colours in the
    /// editor.
    /// </summary>
    [Serializable]
    public class ClusterCustomColoringLevel : ICloneable
    {
        public bool IsChecked { get; set; }

        public double Value { get; set; }

        public Color LeftColor { get; set; }

        public Color RightColor { get; set; }

        public string LeftColorLabel { get; set; }

        public string RightColorLabel { get; set; }

        /// <summary>
        /// Copies every value of another level into this one, so holders of this object see them;
        /// null leaves it as it is.
        /// </summary>
        public void UpdateLevel(ClusterCustomColoringLevel level)
        {
            if (level == null)
                return;
            this.IsChecked = level.IsChecked;
            this.Value = level.Value;
            this.LeftColor = level.LeftColor;
            this.RightColor = level.RightColor;
            this.LeftColorLabel = level.LeftColorLabel;
            this.RightColorLabel = level.RightColorLabel;
        }

        public object Clone() => this.MemberwiseClone();

        public override string ToString() => $"{(this.IsChecked ? "+" : "-")} {this.Value}";
    }
}
