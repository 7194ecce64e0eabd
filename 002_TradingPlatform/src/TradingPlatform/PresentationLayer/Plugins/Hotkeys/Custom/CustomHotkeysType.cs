/*
 * Lists the actions a custom hotkey can trigger, such as placing orders, closing positions,
 * changing symbols or opening plugins. Most members carry a System.ComponentModel Description
 * attribute that holds their display text.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;

public enum CustomHotkeysType
{
    [Description("Place order")]
    PlaceCustomOrder,

    [Description("Close all positions")]
    CloseAllPositions,

    [Description("Run order placement strategy")]
    RunOrderPlacementStrategy,

    [Description("Run strategy")]
    RunStrategy,

    [Description("Change symbol")]
    ChangeSymbol,

    [Description("Open template")]
    OpenTemplate,

    [Description("Add indicator")]
    AddIndicator,

    [Description("Apply symbol list")]
    ApplySymbolList,

    [Description("Open plugin")]
    OpenPlugin,

    [Description("Apply aggregation")]
    ApplyAggregation,

    [Description("Add drawing")]
    ApplyDrawingTool,

    /// <summary>
    /// Unlike the members above, OpenBuyOEPlugin and OpenSellOEPlugin carry no Description
    /// attribute.
    /// </summary>
    OpenBuyOEPlugin,

    OpenSellOEPlugin,
}
