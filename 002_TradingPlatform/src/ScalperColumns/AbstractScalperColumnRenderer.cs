namespace ScalperColumns
{
    public class AbstractScalperColumnRenderer
    {
    }
}
