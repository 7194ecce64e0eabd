namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    public static class ThisAssemblyReflect
    {
    }
}
