namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// Which side of the book a group column shows.
    /// </summary>
    public enum ScalperGroupColumnDataType
    {
        Combined,
        OnlyBid,
        OnlyAsk
    }
}
