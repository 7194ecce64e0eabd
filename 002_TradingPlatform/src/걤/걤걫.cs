namespace 걤
{
    /// <summary>
    /// First header row of the cursor info panel (its value opens the header). The layouts find it among the panel's rows by its exact type
    /// (CursorInfoPanelInfoGenerator, InfoGeneratorDefault).
    /// </summary>
    internal sealed class 걤걫
    {
    }
}
