namespace Mitano.C_M.AlgoLab.Presentation
{
    public delegate void OperandSettingsChangedHandler();
}
