using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using Xunit;

namespace TradingPlatform.Tests.Indicators
{
    public class LicenceNoticeTests
    {
        /// <summary>
        /// The licence stand-in refuses, so either indicator draws only the notice (OrangeRed, at 100, 200)
        /// and computes nothing: after more bars than the ATR period, no line holds a value on any bar.
        /// </summary>
        [Theory]
        [InlineData(typeof(ATR_Distance.ATR_Distance))]
        [InlineData(typeof(VolumenJeSekunde.VolumenJeSekunde))]
        public void WithoutLicenceOnlyTheNoticeIsDrawn(Type indicatorType)
        {
            var history = new BarsHistory();
            var indicator = (Indicator)Activator.CreateInstance(indicatorType);
            history.AddIndicator(indicator);
            for (int i = 0; i < 20; i++)
                history.Add(102 + i, 98 + i, 100 + i);

            using (var bitmap = new Bitmap(640, 260))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Black);
                indicator.PaintChart(new PaintChartEventArgs(graphics, new Rectangle(0, 0, 640, 260), Point.Empty, 0));
                Assert.True(HasPixel(bitmap, Color.OrangeRed, new Rectangle(100, 200, 540, 60)));
                Assert.False(HasPixel(bitmap, Color.OrangeRed, new Rectangle(0, 0, 640, 190)));
                Assert.False(HasPixel(bitmap, Color.AliceBlue, new Rectangle(0, 0, 640, 260)));
            }
            for (int offset = 0; offset < history.Count; offset++)
                for (int line = 0; line < indicator.LinesSeries.Length; line++)
                    Assert.True(double.IsNaN(indicator.GetValue(offset, line)));
        }

        private static bool HasPixel(Bitmap bitmap, Color color, Rectangle area)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        return true;
            return false;
        }
    }
}
