namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    /// <summary>
    /// Expressions that hold together.
    /// </summary>
    public interface IExpressionList
    {
        IList<IExpression> Expressions { get; }
    }
}
