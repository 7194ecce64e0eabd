/*
 * Names the two directions a countdown runs: Left, which is 0, and Right.
 */
namespace TradingPlatform.PresentationLayer
{
    public enum CountdownDirection
    {
        Left,
        Right,
    }
}
