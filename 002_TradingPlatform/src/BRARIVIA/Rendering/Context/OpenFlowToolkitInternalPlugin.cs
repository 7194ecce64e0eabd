namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// The plugin's name holder: BaseTitle is the localization group of its texts (its value is
    /// its own name).
    /// </summary>
    internal static class OpenFlowToolkitInternalPlugin
    {
        public const string BaseTitle = "BaseTitle";
    }
}
