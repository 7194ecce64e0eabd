namespace ClusterCustomColoringImplementation
{
    public static class CommonNames
    {
    }
}
