namespace BRARIVIA.Rendering.Context
{
    public enum IconTypes
    {
    }
}
