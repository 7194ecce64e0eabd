// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Writes values and quantities as the user chose (rounding, abbreviation, lots).
    /// </summary>
    public interface IFormattedValueProvider
    {
        string FormatValue(double value);

        string FormatQuantity(double quantity, Symbol symbol, bool isLots);
    }
}
