namespace ScalperColumns
{
    public class SeparatorColumnBase
    {
    }
}
