namespace LadderColumns
{
    /// <summary>
    /// A trade object that can be dragged to another price; CompleteDrag handles the drop at its
    /// CurrentDraggedPrice (NaN puts it back).
    /// </summary>
    internal interface IDraggableTradeObject
    {
        void CompleteDrag();
    }
}
