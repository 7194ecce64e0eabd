namespace TradingPlatform.PresentationLayer.Plugins
{
    using System.Collections.Generic;
    /// <summary>
    /// A named block of expression lists that can be switched off and collapsed.
    /// </summary>
    public interface IExpressionContainer
    {
        string Name { get; }

        bool Enabled { get; set; }

        bool Collapsed { get; set; }

        IList<IExpressionList> ExpressionLists { get; }
    }
}
