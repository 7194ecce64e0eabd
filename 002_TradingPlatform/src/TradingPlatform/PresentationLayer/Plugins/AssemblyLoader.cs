namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class AssemblyLoader
    {
    }
}
