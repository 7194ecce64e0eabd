// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Drawing;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// A Fibonacci level with an extension: a second level drawn as a box with its own label.
    /// </summary>
    public class IxvevioFibonacciLevelOptions : FibonacciLevelOptions
    {
        public bool ShowBaseLevel { get; set; } = true;

        public string BaseLevelText { get; set; }

        public bool ShowExtension { get; set; }

        public bool ShowExtensionLine { get; set; }

        public double ExtensionLevel { get; set; }

        public string ExtensionLabel { get; set; }

        public Color ExtensionBackColor { get; set; }

        public Color ExtensionBorderColor { get; set; }
    }
}
