namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using TradingPlatform.BusinessLayer;
    using System.Reflection;
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum CustomColumnType
    {
        None,
        Value,
        Button,
    }
}
