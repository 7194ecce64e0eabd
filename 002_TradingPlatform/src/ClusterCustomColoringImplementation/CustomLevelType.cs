namespace ClusterCustomColoringImplementation
{
    public enum CustomLevelType
    {
    }
}
