namespace BRARIVIA.Rendering.Context
{
    /// <summary>
    /// A group column that draws the live book (current Level 2 volumes) rather than history.
    /// </summary>
    internal interface ILiveScalperGroupColumn
    {
    }
}
