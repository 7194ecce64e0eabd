namespace ScalperDrawings
{
    public class ScalperDrawing
    {
    }
}
