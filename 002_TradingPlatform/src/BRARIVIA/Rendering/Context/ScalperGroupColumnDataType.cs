namespace BRARIVIA.Rendering.Context
{
    public enum ScalperGroupColumnDataType
    {
    }
}
