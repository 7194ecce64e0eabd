// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum VisibilityMode
    {
        None,
        Visible,
        Normal,
        Always,
        AlwaysVisible,
        Show,
        Optional,
        Modifiable,
        ReadOnly,
        Manual,
        ByUser,
        Customization,
        Resources,
        Trivial,
        TradeMode,
        OnlyValueParameters,
        DisableTemplatesOnly,
        IgnoreSettingInLocalizedSettings,
        HiddenWithLabel,
        HiddenInSettingsUI,
        Hide,
        Hidden,
        HiddenAlways,
        Invisible,
        NotVisible,
        HideChildren,
        HideAll,
        All,
    }
}
