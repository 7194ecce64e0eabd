namespace BRARIVIA.Rendering.Context
{
    public static class AppLocalization
    {
    }
}
