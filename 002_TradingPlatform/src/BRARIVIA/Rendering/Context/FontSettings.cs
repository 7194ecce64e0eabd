using System.Drawing;

namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Fonts of the plugin's columns; a column without its own font draws with MainTextFont.
    /// </summary>
    internal static class FontSettings
    {
        public static Font MainTextFont { get; set; } = new Font("PlaceholderH", 11, GraphicsUnit.Pixel);
    }
}
