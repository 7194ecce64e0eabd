namespace BRARIVIA.Rendering.Context
{
    public class ScalperGroupColumnHistogram
    {
    }
}
