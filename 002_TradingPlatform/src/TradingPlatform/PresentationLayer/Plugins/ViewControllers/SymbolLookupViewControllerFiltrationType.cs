/*
 * Whether a symbol lookup filter excludes or includes the symbols it matches.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public enum SymbolLookupViewControllerFiltrationType
    {
        Exclude,
        Include
    }
}
