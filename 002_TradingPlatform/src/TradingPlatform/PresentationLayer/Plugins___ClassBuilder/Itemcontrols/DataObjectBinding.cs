namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    /// <summary>
    /// Names of the bound properties of a data object's editor.
    /// </summary>
    public static class DataObjectBinding
    {
        public const string DisplayName = "DisplayName";
    }
}
