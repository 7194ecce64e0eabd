namespace ClusterCustomColoringImplementation
{
    /// <summary>
    /// Whether a colouring level is a value or a percent of the total.
    /// </summary>
    public enum CustomLevelType
    {
        Absolute,
        Percents
    }
}
