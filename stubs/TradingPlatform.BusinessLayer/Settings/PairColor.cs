// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Two colours with the text that names each.
    /// </summary>
    public class PairColor
    {
        public PairColor(Color color1, Color color2, string text1, string text2)
        {
            this.Color1 = color1;
            this.Color2 = color2;
            this.Text1 = text1;
            this.Text2 = text2;
        }

        public Color Color1 { get; set; }

        public Color Color2 { get; set; }

        public string Text1 { get; set; }

        public string Text2 { get; set; }

        public override string ToString() => $"{this.Text1}: {this.Color1}, {this.Text2}: {this.Color2}";
    }
}
