namespace ScalperElements
{
    public class InfoRendererBase
    {
    }
}
