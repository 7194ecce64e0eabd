namespace CSharpAPI
{
    public enum ArrowDirectionType
    {
    }
}
