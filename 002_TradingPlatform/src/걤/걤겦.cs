namespace 걤
{
    /// <summary>
    /// Second header row of the cursor info panel (its value is drawn under the first). The layouts find it among the panel's rows by its exact type
    /// (CursorInfoPanelInfoGenerator, InfoGeneratorDefault).
    /// </summary>
    internal sealed class 걤겦
    {
    }
}
