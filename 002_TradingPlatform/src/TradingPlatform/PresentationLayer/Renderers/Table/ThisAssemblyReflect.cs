namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    /// <summary>
    /// The name of this assembly, which localization uses to find the assembly's own texts.
    /// </summary>
    public static class ThisAssemblyReflect
    {
        public static string NameFrom() => typeof(ThisAssemblyReflect).Assembly.GetName().Name;

        public static string NameWithLetterFrom() => nameof(NameWithLetterFrom);
    }
}
