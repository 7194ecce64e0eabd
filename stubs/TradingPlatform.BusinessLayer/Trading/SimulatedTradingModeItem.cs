// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The caption's sign that trading is simulated.</summary>
    public class SimulatedTradingModeItem
    {
        public string Text { get; set; }

        public bool Visible { get; set; }

        public int Padding { get; set; }
    }
}
