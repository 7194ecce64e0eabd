using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.VolumeAnalysisLite.Data
{
    /// <summary>
    /// Volume summed from the trades added since the last reset. NeedToReset marks a level the best
    /// price has moved off; adding a trade or resetting clears it.
    /// </summary>
    public class VolumeAnalysisLevelData
    {
        public double Volume { get; private set; }

        public bool NeedToReset { get; set; }

        /// <summary>When the last trade was added (UTC ticks).</summary>
        public long LastUpdatedTime { get; private set; }

        public void AddData(Last last)
        {
            this.Volume += last.Size;
            this.LastUpdatedTime = Core.Instance.TimeUtils.DateTimeUtcNow.Ticks;
            this.NeedToReset = false;
        }

        public void ResetVolume()
        {
            this.Volume = 0;
            this.NeedToReset = false;
        }
    }
}
