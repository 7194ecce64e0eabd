using System.Drawing;

namespace CSharpAPI
{
    /// <summary>
    /// The fills of one imbalance level: buy imbalances and sell imbalances.
    /// </summary>
    public class ImbalanceLevelsBrush
    {
        public Brush BuyBrush { get; set; }

        public Brush SellBrush { get; set; }
    }
}
