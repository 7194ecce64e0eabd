using ScalperInternals;
using Xunit;

namespace TradingPlatform.Tests.Ladder
{
    public class SnapshotSideTests
    {
        [Fact]
        public void ChangeSizeKeepsThePreviousUpdateUntilReset()
        {
            var side = new SnapshotSide();
            side.ChangeSize = 5;
            side.ChangeSize = 8;
            Assert.Equal(8, side.ChangeSize);
            Assert.Equal(5, side.PrevChangeSize);

            side.ResetChangeSize();
            Assert.Equal(0, side.ChangeSize);
            Assert.Equal(0, side.PrevChangeSize);
        }
    }
}
