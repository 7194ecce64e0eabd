namespace TradingPlatform.PresentationLayer.Plugins___ClassBuilder.Itemcontrols
{
    public enum ViewControllerPermissions
    {
        Read,
        Edit,
    }
}
