namespace CSharpAPI
{
    public class ImbalanceLevelsBrush
    {
    }
}
