/*
 * Variable tick movement: Unknown at zero, then left or right.
 */
namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    public enum VariableTickMovemementType
    {
        Unknown,
        Left,
        Right
    }
}
