namespace 걤
{
    /// <summary>
    /// Row of the cursor info panel that the default layout sets apart from the rows before it with extra space. The layouts find it among the panel's rows by its exact type
    /// (CursorInfoPanelInfoGenerator, InfoGeneratorDefault).
    /// </summary>
    internal sealed class 걤걑
    {
    }
}
