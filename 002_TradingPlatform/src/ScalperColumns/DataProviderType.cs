namespace ScalperColumns
{
    /// <summary>
    /// Which side of the recent levels a column reads.
    /// </summary>
    public enum DataProviderType
    {
        DataProviderBid,
        DataProviderAsk,
        DataProviderBidAsk
    }
}
