namespace LadderColumns
{
    public interface IDraggableTradeObject
    {
    }
}
