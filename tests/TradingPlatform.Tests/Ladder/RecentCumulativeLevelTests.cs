using ScalperInternals.Recent;
using Xunit;

namespace TradingPlatform.Tests.Ladder
{
    public class RecentCumulativeLevelTests
    {
        [Fact]
        public void AccumulatesVolumeClampsAtZeroAndResetClearsTheFlag()
        {
            var level = new RecentCumulativeLevel();
            level.Add(5);
            level.Add(3);
            Assert.Equal(8, level.Cumulative);

            level.Subtract(10);
            Assert.Equal(0, level.Cumulative);

            level.Add(4);
            level.NeedToReset = true;
            level.Reset();
            Assert.Equal(0, level.Cumulative);
            Assert.Equal(0, level.LastUpdatedTime);
            Assert.False(level.NeedToReset);
        }
    }
}
