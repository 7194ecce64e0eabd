namespace BRARIVIA.Rendering.Context
{
    public interface ILiveScalperGroupColumn
    {
    }
}
