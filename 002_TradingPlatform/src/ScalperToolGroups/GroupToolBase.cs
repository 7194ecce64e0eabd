namespace ScalperToolGroups
{
    public class GroupToolBase<T>
    {
    }
}
