namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Image names of notifications; each value is its own name.
    /// </summary>
    internal static class IconTypes
    {
        public const string Information = "Information";
    }
}
