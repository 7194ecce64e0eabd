namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Represents a set of allowed trading operations. Contains all information about trading operations state.
/// </summary>
public class AllowedTradingOperationsResult
{
    #region Properties

    /// <summary>
    /// Indicates whether it is allowed to trade for provided current trading operations state.
    /// </summary>
    public bool IsTradingAllowed { get; internal set; }

    /// <summary>
    /// Indicates whether trading flatten operation support for provided current trading operations state.
    /// </summary>
    public bool EnableFlatten => HaveOpenOrders || HaveOpenPositions;

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelBuy { get; internal set; }

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelSell { get; internal set; }

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelStops { get; internal set; }

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelLimits { get; internal set; }

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelDays { get; internal set; }

    /// <summary>
    /// Indicates whether trading operation support for provided current trading operations state.
    /// </summary>
    public bool EnableCancelGTCs { get; internal set; }

    /// <summary>
    /// Indicates whether have any open orders for provided current trading operations state.
    /// </summary>
    public bool HaveOpenOrders { get; internal set; }

    /// <summary>
    /// Indicates whether have any open positions for provided current trading operations state.
    /// </summary>
    public bool HaveOpenPositions { get; internal set; }

    /// <summary>
    /// Indicates whether it is allowed to reverse position for provided current trading operations state.
    /// </summary>
    public bool AllowReversePosition { get; internal set; }

    /// <summary>
    /// Indicates whether it is allowed to break even for provided current trading operations state.
    /// </summary>
    public bool AllowBreakEven { get; internal set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Instances are created only inside this assembly, so plugins can read these flags but never
    /// build or change them. EnableFlatten has no setter because it is computed from HaveOpenOrders
    /// and HaveOpenPositions.
    /// </summary>
    internal AllowedTradingOperationsResult()
    {
    }

    #endregion
}
