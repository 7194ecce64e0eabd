namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The glyphs of the indicator line markers (drawn with the tools icon font). The icon font's
    /// own codes are not shipped, so the shapes are the Unicode geometric ones.
    /// </summary>
    public sealed class IconFontHelper
    {
        public static IconFontHelper Instance { get; } = new IconFontHelper();

        private IconFontHelper()
        {
        }

        public string GetCircle() => "\u25CF";

        public string GetTriangle() => "\u25B2";

        public string GetCross() => "\u2715";

        public string GetRectangle() => "\u25A0";
    }
}
