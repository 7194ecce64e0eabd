// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class Core
    {
        public static Core Instance { get; } = new Core();
        public Indicators Indicators { get; } = new Indicators();
        public VolumeAnalysisManager VolumeAnalysis { get; } = new VolumeAnalysisManager();
        public StrategyManager Strategies { get; } = new StrategyManager();
        public CustomSessionsManager CustomSessions { get; } = new CustomSessionsManager();
    }
}
