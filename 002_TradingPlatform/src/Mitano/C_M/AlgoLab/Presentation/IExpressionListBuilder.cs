namespace Mitano.C_M.AlgoLab.Presentation
{
    public interface IExpressionListBuilder
    {
    }
}
