using System.Drawing;

namespace CSharpAPI
{
    /// <summary>
    /// The fills of one imbalance level: buy imbalances and sell imbalances.
    /// </summary>
    public class ImbalanceLevelsBrush
    {
        public SolidBrush BuyBrush { get; set; }

        public SolidBrush SellBrush { get; set; }
    }
}
