namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using System.Drawing;

    /// <summary>
    /// One profile statistics cell: its text and the highlight brush of its value, null when the
    /// cell keeps the plain background (not the obfuscated 걼.FormattedValue, an editable text).
    /// </summary>
    internal sealed class FormattedValue
    {
        public string Text { get; set; } = string.Empty;

        public Brush Brush { get; set; }
    }
}
