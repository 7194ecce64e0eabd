namespace ChartTemplates
{
    /// <summary>
    /// Something the rename dialog gives a new name to.
    /// </summary>
    public interface IRenamable
    {
        string Name { get; }
    }
}
