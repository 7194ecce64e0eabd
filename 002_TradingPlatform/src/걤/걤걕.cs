namespace 걤
{
    /// <summary>
    /// Third header row of the cursor info panel (drawn with its label). The layouts find it among the panel's rows by its exact type
    /// (CursorInfoPanelInfoGenerator, InfoGeneratorDefault).
    /// </summary>
    internal sealed class 걤걕
    {
    }
}
