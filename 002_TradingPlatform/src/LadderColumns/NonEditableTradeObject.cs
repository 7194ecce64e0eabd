namespace LadderColumns
{
    /// <summary>
    /// A trade object the editor is not opened for (a position).
    /// </summary>
    internal abstract class NonEditableTradeObject : TradeObject
    {
        protected NonEditableTradeObject(ITradeObjectsOwner owner)
            : base(owner)
        {
        }
    }
}
