namespace BRARIVIA.Rendering.Context
{
    public static class FontSettings
    {
    }
}
