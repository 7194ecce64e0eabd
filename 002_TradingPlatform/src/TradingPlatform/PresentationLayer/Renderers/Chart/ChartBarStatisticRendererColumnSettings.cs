/*
 * Plain per-column display settings: visibility, caption text and positive and negative highlight
 * colours.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    #region

    using System.Drawing;

    #endregion

    public class ChartBarStatisticRendererColumnSettings
    {
        public bool UseNegativeHightLight;

        public bool Visible { get; set; }

        /// <summary>
        /// Both highlight colours default to Color.Empty until assigned.
        /// </summary>
        public Color PositiveHighlightColor = Color.Empty;

        public Color NegativeHighlightColor = Color.Empty;

        public string Text;
    }
}
