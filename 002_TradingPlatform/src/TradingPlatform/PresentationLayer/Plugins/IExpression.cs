namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// One expression of an algo condition.
    /// </summary>
    public interface IExpression
    {
    }
}
