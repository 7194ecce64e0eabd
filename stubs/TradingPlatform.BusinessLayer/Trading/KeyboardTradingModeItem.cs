// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The caption's sign that keyboard trading is on.</summary>
    public class KeyboardTradingModeItem
    {
        public string Text { get; set; }

        public bool Visible { get; set; }
    }
}
