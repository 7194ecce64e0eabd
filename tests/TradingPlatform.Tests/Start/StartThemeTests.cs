using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.Start;
using Xunit;

namespace TradingPlatform.Tests.Start
{
    public class StartThemeTests
    {
        /// <summary>
        /// At start the platform's theme holds the colours of the shipped colours file.
        /// </summary>
        [Fact]
        public void StartGivesTheThemeTheShippedColours()
        {
            Program.LoadTheme();

            Theme theme = ThemeManager.Instance.CurrentTheme;
            Assert.Equal(ColorTranslator.FromHtml("#1E222A"), theme.PrimaryBackColor);
            Assert.Equal(ColorTranslator.FromHtml("#E5484D"), theme.SellColor);
        }
    }
}
