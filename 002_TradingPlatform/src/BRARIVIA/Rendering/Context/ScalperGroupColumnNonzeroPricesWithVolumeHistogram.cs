namespace BRARIVIA.Rendering.Context
{
    public class ScalperGroupColumnNonzeroPricesWithVolumeHistogram
    {
    }
}
