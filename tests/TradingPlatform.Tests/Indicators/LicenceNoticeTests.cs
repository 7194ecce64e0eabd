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
                var notice = new Rectangle(100, 200, 540, 60);
                Assert.True(Pixels(bitmap, (x, y) => notice.Contains(x, y) && bitmap.GetPixel(x, y).ToArgb() == Color.OrangeRed.ToArgb()) > 0);
                // Nothing else is drawn: outside the notice every pixel is still the background.
                Assert.Equal(0, Pixels(bitmap, (x, y) => !notice.Contains(x, y) && bitmap.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()));
            }
            for (int offset = 0; offset < history.Count; offset++)
                for (int line = 0; line < indicator.LinesSeries.Length; line++)
                    Assert.True(double.IsNaN(indicator.GetValue(offset, line)));
        }

        private static int Pixels(Bitmap bitmap, Func<int, int, bool> which)
        {
            int count = 0;
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    if (which(x, y))
                        count++;
            return count;
        }
    }
}
