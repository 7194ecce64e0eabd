namespace BRARIVIA.Rendering.Context
{
    public interface IActionsManager
    {
    }
}
