using System.Drawing;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart
{
    /// <summary>
    /// One labelled value of a <see cref="SimpleInfoWindowRenderer"/>, found by its Id.
    /// </summary>
    public class SimpleInfoWindowItem
    {
        public SimpleInfoWindowItem(string id)
        {
            this.Id = id;
            this.Label = id;
        }

        public string Id { get; }

        public string Label { get; set; }

        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// Colours of this item; empty ones take the renderer's defaults.
        /// </summary>
        public Color LabelColor { get; set; } = Color.Empty;

        public Color ValueColor { get; set; } = Color.Empty;

        public bool Visible { get; set; } = true;
    }
}
