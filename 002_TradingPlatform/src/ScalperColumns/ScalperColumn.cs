namespace ScalperColumns
{
    public class ScalperColumn
    {
    }
}
