namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    /// <summary>
    /// Names of the view controller properties that a binding reads from.
    /// </summary>
    public static class ViewControllerPermissions
    {
        public const string Read = "Read";
    }
}
