namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    public enum GridColumnPermissions
    {
        Read,
        Edit,
    }
}
