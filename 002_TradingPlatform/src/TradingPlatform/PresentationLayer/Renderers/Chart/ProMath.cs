/*
 * Integer code constants grouped by the comments as line type, smoothing type and one free-hand
 * code, plus large positive and negative values used as infinity. Codes from different groups
 * overlap, so a code only has meaning together with its group. The class has no instance state.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// ProMath
/// </summary>
public class ProMath
{
           #region Fields
    //values for infinity
    public const double infinityMinus = -999999999.9999999;
    public const double infinity = 999999999.9999999;

    //MaType
    public const int grFreeHand = 4;                  ///MaType

    //LineType
    public const int grOpen = 0;                    ///LineType
    public const int grClose = 1;                    ///LineType
    /// <summary>
    /// grBid and grAsk have the same values as grClose and grOpen, so one switch cannot have cases
    /// for both names.
    /// </summary>
    public const int grBid = 1;
    public const int grAsk = 0;
    public const int grHi = 2;                    ///LineType
    public const int grLow = 3;                    ///LineType
    public const int grHL = 4;                    ///LineType
    public const int grHLC = 5;                    ///LineType
    public const int grHLCC = 6;                    ///LineType
    public const int grZero = 7;                    ///LineType
    public const int grOne = 8;                    ///LineType
    public const int grCloseMinusOpen = 9;                    ///LineType
    public const int grCloseMinusHi = 10;                   ///LineType
    public const int grCloseMinusLow = 11;                   ///LineType
    public const int grVolume = 12;                   ///LineType


    //SmoothType
    public const int grSimple = 0;                    ///SmoothType
    /// <summary>
    /// Smoothing codes 0..3 reuse numbers that are also line-type codes.
    /// </summary>
    public const int grExponential = 1;                    ///SmoothType
    public const int grLinearWeighted = 2;                    ///SmoothType
    public const int grModified = 3;                    ///SmoothType


    #endregion

    #region Constructors

    public ProMath()
    {
    }

    #endregion
}
