namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    /// <summary>
    /// Names of the grid column properties that a binding writes to.
    /// </summary>
    public static class GridColumnPermissions
    {
        public const string Edit = "Edit";
    }
}
