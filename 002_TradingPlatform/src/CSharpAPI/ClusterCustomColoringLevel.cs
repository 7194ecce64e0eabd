namespace CSharpAPI
{
    public class ClusterCustomColoringLevel
    {
    }
}
