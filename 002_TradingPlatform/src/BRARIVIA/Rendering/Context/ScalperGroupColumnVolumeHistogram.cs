namespace BRARIVIA.Rendering.Context
{
    public class ScalperGroupColumnVolumeHistogram
    {
    }
}
