namespace Mitano.C_M.AlgoLab.Presentation
{
    public class OperatorViewController
    {
    }
}
