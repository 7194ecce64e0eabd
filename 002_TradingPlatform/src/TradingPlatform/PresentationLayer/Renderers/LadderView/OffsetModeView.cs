namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    using System.Reflection;
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum OffsetModeView
    {
        Ticks,
        TicksFractionalForForex,
        Points
    }
}
